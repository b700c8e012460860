/*
 * Stores waypoints in memory: ImportWaypoint builds one with a new Guid, appends it without
 * checking for a duplicate name, and returns that ID for route points to reference.
 */
using System;
using System.Collections.Generic;
using Torrimex.Navsuite.Geo;

namespace Torrimex.Navsuite.SharedLocalModules
{
    public class WaypointHandler
    {
        public List<Waypoint> Waypoints = new List<Waypoint>();

        public Guid ImportWaypoint(string name, string notes, GlobePoint position, Distance avoidance, bool inRoute)
        {
            Waypoint waypoint = new Waypoint { ID = Guid.NewGuid(), Name = name, Notes = notes, Position = position, Avoidance = avoidance, InRoute = inRoute };
            Waypoints.Add(waypoint);
            return waypoint.ID;
        }
    }
}
