/*
 * Carries one waypoint's data as plain public fields; WaypointHandler assigns the ID when it
 * imports one.
 */
using System;
using Torrimex.Navsuite.Geo;

namespace Torrimex.Navsuite.SharedLocalModules
{
    public class Waypoint
    {
        public Guid ID;
        public string Name;
        public string Notes;
        public GlobePoint Position;
        public Distance Avoidance;
        public bool InRoute;
    }
}
