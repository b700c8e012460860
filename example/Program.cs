/*
 * Imports every file that FindValid6000iRouteWaypointFiles picks from the command-line arguments,
 * prints the shared import report, then lists the waypoints and routes held by
 * SharedModuleManager's handlers. A single StringBuilder collects the report from each ImportFile
 * call.
 */
using System;
using System.Linq;
using System.Text;
using Torrimex.Navsuite.SharedLocalModules;

namespace Torrimex.Navsuite.DorteZa.Example
{
    static class Program
    {
        static void Main(string[] args)
        {
            StringBuilder report = new StringBuilder();
            foreach (string fileName in ImportWaypointRouteFile.FindValid6000iRouteWaypointFiles(args))
                ImportWaypointRouteFile.ImportFile(fileName, report);
            Console.Write(report);

            var waypoints = SharedModuleManager.WaypointHandler.Waypoints;
            foreach (var wp in waypoints)
                Console.WriteLine("Waypoint {0}: latitude {1}, longitude {2}, avoidance {3} NM, in route {4}", wp.Name, wp.Position.Latitude.Degrees, wp.Position.Longitude.Degrees, wp.Avoidance.NauticalMiles, wp.InRoute);
            foreach (var route in SharedModuleManager.RouteHandler.Routes)
                Console.WriteLine("Route {0}: {1}", route.Name, String.Join(", ", route.Points.Select(p => waypoints.Find(wp => wp.ID == p.WaypointID).Name)));
        }
    }
}
