/*
 * Reads a comma-separated waypoint and route file, lists candidate files on disks, and passes the
 * parsed data to the shared waypoint and route handlers. ImportFile parses the file line by line.
 * Waypoint records are kept by name and route records in file order. Each route node line attaches
 * an already-read waypoint to the most recent route header. Once parsing ends, all waypoints are
 * created first so that each gets its ID, and only then are routes built from those IDs. Each step
 * writes its result to the caller's report, and a bad line is reported and skipped without
 * stopping the import.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Torrimex.Navsuite.Geo;
using Torrimex.Navsuite.SharedLocalModules;
using Torrimex.Toolkit.LanguageTranslation;

namespace Torrimex.Navsuite.DorteZa
{
    public static partial class ImportWaypointRouteFile
    {
        /// <summary>
        /// One route header record, with the waypoints that node lines later append to it in file
        /// order.
        /// </summary>
        class Route6000i
        {
            public string Name;
            public List<Waypoint6000i> Waypoints;

            /// <summary>
            /// Field 3 is the route name and field 4 the declared point count. The count only sets
            /// the list capacity, so a non-numeric count throws a plain parse exception rather than
            /// FileImportException.
            /// </summary>
            public Route6000i(string[] parts)
            {
                Name = parts[3].Trim();
                if (Name == String.Empty)
                    throw new FileImportException(LT.Get("ixNoRouteName"));
                int numPoints = int.Parse(parts[4]);
                Waypoints = new List<Waypoint6000i>(numPoints);
            }
        }

        /// <summary>
        /// One waypoint record. ID stays Guid.Empty until ProcessWaypoints stores the ID the
        /// waypoint handler returns, and InRoute is set when a route node refers to the waypoint.
        /// </summary>
        class Waypoint6000i
        {
            public Guid ID;
            public string Name;
            public string Notes;
            public Distance Avoidance;
            public bool InRoute;
            public GlobePoint Position;
            public string IconName;      // we don't use this yet.  it's the icon as a string as in the Icon[] array below

            /// <summary>
            /// Expects the split fields of a waypoint line, with the record type at index 1, so
            /// that indexes 3 to 12 are name, notes, avoidance, a marker, icon, an unread field,
            /// latitude, its hemisphere, longitude and its hemisphere.
            /// </summary>
            public Waypoint6000i(string[] parts)
            {
                Name = parts[3].Trim();
                if (Name == String.Empty)
                    throw new FileImportException(LT.Get("ixNoWaypointName"));

                Notes = parts[4].Trim();

                int avoidTenthsOfNM;
                if (!int.TryParse(parts[5], out avoidTenthsOfNM))
                    throw new FileImportException(LT.Get("ixInvalidAvoidance"));
                // Avoidance is stored in tenths of a nautical mile, so "25" becomes 2.5 NM.
                Avoidance = Distance.NM(avoidTenthsOfNM / 10d);

                // parts[6] is "U", parts[7] is the icon number
                int iconNum;
                if (!int.TryParse(parts[7], out iconNum))
                    throw new FileImportException(LT.Get("ixInvalidIcon"));
                // An icon number outside 0 to 15 throws an index exception here, which ImportFile
                // reports as a generic error for the line.
                IconName = Icon[iconNum];

                string lat = string.Empty, lon = string.Empty, latDir = string.Empty, lonDir = string.Empty;
                // Any failure in this block, including the hemisphere checks and the substring or
                // number parsing, is rethrown as one message showing the four raw fields.
                try
                {
                    lat = parts[9];
                    latDir = parts[10];
                    if (latDir != "N" && latDir != "S") throw new FileImportException();

                    lon = parts[11];
                    lonDir = parts[12];
                    if (lonDir != "E" && lonDir != "W") throw new FileImportException();

                    // Lat/lon is given as degrees followed by minutes, without a separator between them
                    string latDegrees = lat.Substring(0, 2), latMinutes = lat.Substring(2);
                    // Latitude has a fixed two-digit degree part and longitude a three-digit one.
                    // For example "4530.250" gives 45 degrees 30.250 minutes, and "12215.500"
                    // gives 122 degrees 15.500 minutes.
                    string lonDegrees = lon.Substring(0, 3), lonMinutes = lon.Substring(3);
                    // The boolean passed for latitude is true for N, and the one passed for
                    // longitude is true for W.
                    Angle latAngle = new Angle(int.Parse(latDegrees), double.Parse(latMinutes, CultureInfo.InvariantCulture), latDir[0] == 'N'), lonAngle = new Angle(int.Parse(lonDegrees), double.Parse(lonMinutes, CultureInfo.InvariantCulture), lonDir[0] == 'W');

                    Position = new GlobePoint(latAngle, lonAngle);
                } catch
                {
                    throw new FileImportException(String.Format(LT.Get("ixInvalidLatLon"), lat, latDir, lon, lonDir));
                }
            }

            /// <summary>
            /// Looked up by the numeric icon field, and several numbers map to the same name.
            /// </summary>
            static readonly string[] Icon = { "circle", "anchor", "danger", "square", "fish2", "cross2", "diveflag", "cross1", "square", "square", "square", "fish3", "circle", "diamond", "flag", "danger" };
        }

        /// <summary>
        /// One pattern per accepted line kind, built once by the static constructor before any
        /// member is used.
        /// </summary>
        static Regex[] _Regexs;
        static ImportWaypointRouteFile()
        {
            SetupRegexs();
        }

        private static void SetupRegexs()
        {
            // In order these match a waypoint record with exactly eleven comma-terminated fields
            // after the type, a route record with exactly four, and an END line. Each field must
            // end in a comma, so valid lines end with a trailing comma.
            string[] expressions = {
                                       @"^\s*\$PNTI,001,([^,]*,){11}\s*$",
                                       @"^\s*\$PNTI,004,([^,]*,){4}\s*$",
                                       @"^\s*END\s*$"
                                   };
            _Regexs = new Regex[expressions.Length];
            for (int i = 0; i < expressions.Length; ++i)
                _Regexs[i] = new Regex(expressions[i]);
        }

        /// <summary>
        /// Appends all progress, skipped lines and errors to report. Line numbers in messages are
        /// 1-based (i + 1). Exceptions from reading the file itself are not caught here.
        /// </summary>
        public static void ImportFile(string fileName, StringBuilder report)
        {
            Dictionary<string, Waypoint6000i> waypointByName = new Dictionary<string, Waypoint6000i>();
            List<Route6000i> routeList = new List<Route6000i>();

            Route6000i currentRoute = null;

            report.AppendFormat(LT.Get("ixProcessing"), fileName).AppendLine().AppendLine();

            string[] lines = File.ReadAllLines(fileName);

            for (int i = 0; i < lines.Length; ++i)
            {
                try
                {
                    string line = lines[i];
                    // Only a line starting exactly with END stops parsing, and everything after it
                    // is ignored.
                    if (line.StartsWith("END"))
                        break;

                    Waypoint6000i waypoint = null;

                    string[] parts = line.Split(',');
                    // A line without a comma fails here, and the generic catch below reports it.
                    string recordType = parts[1];

                    switch (recordType)
                    {
                        case "001":
                            {
                                waypoint = new Waypoint6000i(parts);
                                // A repeated name replaces the earlier waypoint, so only the last
                                // one is created. A route node read before the repeat keeps the
                                // earlier object, whose ID stays empty, and that route is then
                                // refused.
                                waypointByName[waypoint.Name] = waypoint;
                                break;
                            }
                        case "004":
                            {
                                string waypointType = parts[2];
                                switch (waypointType)
                                {
                                    case "1":
                                        {
                                            // it's a route
                                            currentRoute = new Route6000i(parts);
                                            // Later node lines attach to this route until the next
                                            // header line.
                                            routeList.Add(currentRoute);
                                            break;
                                        }
                                    // Needs a route header earlier in the file. Without one,
                                    // currentRoute is null and the line is reported by the generic
                                    // catch.
                                    case "3":
                                        {
                                            // it's a route/waypoint node
                                            string referringWaypoint = parts[5].Trim();
                                            // The referenced waypoint must appear earlier in the
                                            // file, because lookup happens at the time the node
                                            // line is read.
                                            if (!waypointByName.TryGetValue(referringWaypoint, out waypoint))
                                                throw new FileImportException(LT.Get("ixRefWptSkipped") + referringWaypoint);

                                            // associate that route/waypoint to that refferal, thus making it "in the route"
                                            currentRoute.Waypoints.Add(waypoint);
                                            waypoint.InRoute = true;
                                            break;
                                        }
                                    default:
                                        {
                                            report.AppendFormat(LT.Get("ixRouteLineSkipped"), waypointType, i + 1).AppendLine();
                                            break;
                                        }
                                }
                                break;
                            }
                        default:
                            {
                                report.AppendFormat(LT.Get("ixLineSkipped"), recordType, i + 1).AppendLine();
                                break;
                            }
                    }
                }
                catch (FileImportException ex)
                {
                    report.AppendFormat(LT.Get("ixError1"), ex.Message, i + 1).AppendLine();
                }
                catch
                {
                    report.AppendFormat(LT.Get("ixError0"), i + 1).AppendLine();
                }
            }

            // Waypoints must be created before routes, because ProcessRoutes uses the IDs that
            // this call stores.
            ProcessWaypoints(waypointByName.Values, report);
            ProcessRoutes(routeList, report);

            report.AppendFormat(LT.Get("ixEOF"), fileName).AppendLine().AppendLine();
        }

        /// <summary>
        /// Creates every parsed waypoint, whether or not it is in a route, and records the returned
        /// ID on each one.
        /// </summary>
        private static void ProcessWaypoints(IEnumerable<Waypoint6000i> waypoints, StringBuilder report)
        {
            int done = 0;
            foreach (var wp in waypoints)
            {
                wp.ID = SharedModuleManager.WaypointHandler.ImportWaypoint(wp.Name, wp.Notes, wp.Position, wp.Avoidance, wp.InRoute);
                report.AppendFormat(LT.Get("ixCreatedWaypoint"), wp.Name).AppendLine();
                ++done;
            }

            report.AppendFormat(LT.Get("ixWaypointSummary"), done).AppendLine().AppendLine();
        }

        /// <summary>
        /// Creates each route that has at least two points, all with stored IDs, then adds its
        /// points in order. With three routes of which two are created, the summary reports 2 done
        /// and 1 not done.
        /// </summary>
        private static void ProcessRoutes(List<Route6000i> routeList, StringBuilder report)
        {
            int done = 0, total = 0;
            foreach (var route6000i in routeList)
            {
                if (route6000i.Waypoints.Count > 1)
                {
                    bool allWaypointsSaved = true;
                    foreach (var wp in route6000i.Waypoints)
                    {
                        // An empty ID means this object was never passed to ProcessWaypoints, for
                        // example after its name was redefined. The whole route is then skipped
                        // and counted as not done.
                        if (wp.ID == Guid.Empty)
                        {
                            allWaypointsSaved = false;
                            report.AppendFormat(LT.Get("ixInvalidRoute"), route6000i.Name, wp.Name);
                            break;
                        }
                    }
                    if (allWaypointsSaved)
                    {
                        var routeID = SharedModuleManager.RouteHandler.ImportRoute(route6000i.Name);

                        foreach (var wp in route6000i.Waypoints)
                            SharedModuleManager.RouteHandler.ImportRoutePoint(routeID, wp.Position, wp.ID);

                        report.AppendFormat(LT.Get("ixCreatedRoute"), route6000i.Name, route6000i.Waypoints.Count);
                        ++done;
                    }
                }
                else
                {
                    report.AppendFormat(LT.Get("ixNotCreatedRoute"), route6000i.Name, route6000i.Waypoints.Count);
                }

                // Ends the line for whichever per-route message was written above, since none of
                // them ends its own line.
                report.AppendLine();
                ++total;
            }

            report.AppendFormat(LT.Get("ixRouteSummary"), done, total - done).AppendLine().AppendLine();
        }

        /// <summary>
        /// Saves a non-null route through the route handler and then clears the caller's reference.
        /// A route with fewer than two points throws ApplicationException and is not saved.
        /// </summary>
        private static void SaveRoute(ref Route route)
        {
            if (route != null)
            {
                if (route.Count < 2)
                    throw new ApplicationException();

                SharedModuleManager.RouteHandler.SaveRoute(route);
                route = null;
            }
        }

        /// <summary>
        /// Scans only the top level of each entry in disks, which must be strings. Exceptions from
        /// listing a directory propagate to the caller.
        /// </summary>
        public static IList FindValid6000iRouteWaypointFiles(IList disks)
        {
            ArrayList validFiles = new ArrayList();

            foreach (string disk in disks)
            {
                string[] fileNames = Directory.GetFiles(disk, "*", SearchOption.TopDirectoryOnly);

                foreach (string fileName in fileNames)
                    if (IsFileValid(fileName))
                        validFiles.Add(fileName);
            }
            return validFiles;
        }

        /// <summary>
        /// A file is accepted only if it has none of the excluded attributes and every non-empty
        /// line matches one of the patterns. A file with no non-empty lines is therefore accepted.
        /// </summary>
        private static bool IsFileValid(string fileName)
        {
            FileAttributes attributes = File.GetAttributes(fileName);
            FileAttributes excludeFlags = FileAttributes.Hidden | FileAttributes.System | FileAttributes.Directory | FileAttributes.Device | FileAttributes.ReparsePoint
                                             | FileAttributes.Encrypted;
            if ((attributes & excludeFlags) != 0)
                return false;

            StreamReader file = null;
            try
            {
                file = File.OpenText(fileName);
                string line;
                while ((line = file.ReadLine()) != null)
                {
                    if (!String.IsNullOrEmpty(line) && !LineIsValid(line))
                        return false;
                }
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                // Runs on every return path, so the reader is closed even when a line fails early.
                if (file != null)
                    file.Close();
            }
        }

        private static bool LineIsValid(string line)
        {
            // Returns true at the first matching pattern.
            for (int i = 0; i < _Regexs.Length; ++i)
            {
                if (_Regexs[i].IsMatch(line))
                    return true;
            }

            return false;
        }
    }
}
