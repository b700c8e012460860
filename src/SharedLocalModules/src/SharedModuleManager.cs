/*
 * Holds the one process-wide RouteHandler and WaypointHandler that importers and readers share.
 */
using System;

namespace Torrimex.Navsuite.SharedLocalModules
{
    public static class SharedModuleManager
    {
        public static readonly RouteHandler RouteHandler = new RouteHandler();
        public static readonly WaypointHandler WaypointHandler = new WaypointHandler();
    }
}
