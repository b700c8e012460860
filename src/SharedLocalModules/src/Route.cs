/*
 * Defines a named route as an ordered list of points, each tying a position to the ID of the
 * waypoint it came from; Count mirrors the list length.
 */
using System;
using System.Collections.Generic;
using Torrimex.Navsuite.Geo;

namespace Torrimex.Navsuite.SharedLocalModules
{
    public class Route
    {
        public Guid ID;
        public string Name;
        public List<RoutePoint> Points = new List<RoutePoint>();

        public int Count
        {
            get { return Points.Count; }
        }
    }

    public class RoutePoint
    {
        public GlobePoint Position;
        public Guid WaypointID;
    }
}
