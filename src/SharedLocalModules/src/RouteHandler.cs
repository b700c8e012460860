/*
 * Keeps routes in memory: ImportRoute gives a new route a fresh ID and stores it through
 * SaveRoute, and ImportRoutePoint appends points to the route with that ID.
 */
using System;
using System.Collections.Generic;
using Torrimex.Navsuite.Geo;

namespace Torrimex.Navsuite.SharedLocalModules
{
    public class RouteHandler
    {
        public List<Route> Routes = new List<Route>();

        public Guid ImportRoute(string name)
        {
            Route route = new Route { ID = Guid.NewGuid(), Name = name };
            SaveRoute(route);
            return route.ID;
        }

        public void ImportRoutePoint(Guid routeID, GlobePoint position, Guid waypointID)
        {
            // The route ID must already be stored, or Find returns null and the Add call throws.
            Routes.Find(r => r.ID == routeID).Points.Add(new RoutePoint { Position = position, WaypointID = waypointID });
        }

        public void SaveRoute(Route route)
        {
            Routes.Add(route);
        }
    }
}
