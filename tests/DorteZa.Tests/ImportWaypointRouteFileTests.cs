/*
 * Exercises ImportWaypointRouteFile on small PNTI record files written to a temporary folder,
 * checking both the report text and what ends up in SharedModuleManager's handlers. xUnit makes a
 * new instance for each test, so each test gets its own folder, and Dispose restores the culture
 * and deletes that folder. The handlers are static and never cleared, so each test uses its own
 * name prefix.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Torrimex.Navsuite.SharedLocalModules;
using Xunit;

namespace Torrimex.Navsuite.DorteZa.Tests
{
    public class ImportWaypointRouteFileTests : IDisposable
    {
        readonly string _Folder = Directory.CreateTempSubdirectory().FullName;
        /// <summary>
        /// Captured at construction so that the de-DE test cannot leak its culture into later
        /// tests.
        /// </summary>
        readonly CultureInfo _Culture = CultureInfo.CurrentCulture;

        public void Dispose()
        {
            CultureInfo.CurrentCulture = _Culture;
            Directory.Delete(_Folder, true);
        }

        string Write(string name, params string[] lines)
        {
            string fileName = Path.Combine(_Folder, name);
            File.WriteAllLines(fileName, lines);
            return fileName;
        }

        string Import(params string[] lines)
        {
            StringBuilder report = new StringBuilder();
            ImportWaypointRouteFile.ImportFile(Write("import.txt", lines), report);
            return report.ToString();
        }

        /// <summary>
        /// SingleOrDefault throws if two waypoints share the name, so a duplicate import would fail
        /// the test.
        /// </summary>
        static Waypoint StoredWaypoint(string name)
        {
            return SharedModuleManager.WaypointHandler.Waypoints.SingleOrDefault(w => w.Name == name);
        }

        static Route StoredRoute(string name)
        {
            return SharedModuleManager.RouteHandler.Routes.SingleOrDefault(r => r.Name == name);
        }

        [Fact]
        public void ImportFile_SavesWaypointsAndRoutesOfTwoOrMorePoints_AndReportsSkippedLines()
        {
            // Under de-DE the dot is a group separator, so the asserted 45.5 and 0.5 hold only if
            // numbers are parsed independently of culture.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            string report = Import(
                "$PNTI,001,1,JA,Home port,5,U,1,0,4530.000,N,06315.500,W,",
                "$PNTI,001,2,JB,,20,U,2,0,0130.000,S,00030.000,E,",
                "$PNTI,002,1,",
                "$PNTI,004,1,JTWO,2,0,",
                "$PNTI,004,3,1,1,JA,",
                "$PNTI,004,3,1,2,JB,",
                "$PNTI,004,1,JONE,1,0,",
                "$PNTI,004,3,2,1,JB,",
                "$PNTI,004,1,JLOST,2,0,",
                "$PNTI,004,3,3,1,JX,",
                "END",
                "$PNTI,002,2,");

            Assert.Contains("Line 3: record type 002 skipped", report);
            Assert.Contains("Line 10: route point skipped, unknown waypoint JX", report);
            Assert.DoesNotContain("Line 12", report);
            Assert.Contains("Waypoint JB created", report);
            Assert.Contains("2 waypoints created", report);
            Assert.Contains("Route JTWO created with 2 points", report);
            // JONE ends with one point, and JLOST with none once JX is skipped, so two routes fall
            // short of two points.
            Assert.Contains("Route JONE not created: 1 points", report);
            Assert.Contains("1 routes created, 2 not created", report);

            Waypoint a = StoredWaypoint("JA"), b = StoredWaypoint("JB");
            Assert.Equal("Home port", a.Notes);
            // 4530.000 N is 45 degrees 30 minutes: 45 + 30/60 = 45.5. South latitudes come out
            // negative, and an avoidance field of 5 is expected as 0.5 NM.
            Assert.Equal(45.5, a.Position.Latitude.Degrees, 9);
            Assert.Equal(63 + 15.5 / 60, a.Position.Longitude.Degrees, 9);
            Assert.Equal(0.5, a.Avoidance.NauticalMiles, 9);
            // RW's record has the same fields, but the last test expects its InRoute to be false,
            // so this true follows from JA's place in the saved route JTWO.
            Assert.True(a.InRoute);
            Assert.Equal(-1.5, b.Position.Latitude.Degrees, 9);
            // West longitude is expected positive and east negative: 00030.000 E gives -0.5.
            Assert.Equal(-0.5, b.Position.Longitude.Degrees, 9);

            Route route = StoredRoute("JTWO");
            Assert.Equal(new[] { a.ID, b.ID }, route.Points.Select(p => p.WaypointID));
            // Route points share the waypoint's GlobePoint object, not a copy.
            Assert.Same(b.Position, route.Points[1].Position);
            Assert.Null(StoredRoute("JONE"));
            Assert.Null(StoredRoute("JLOST"));
        }

        [Fact]
        public void FindValid6000iRouteWaypointFiles_ReturnsOnlyPlainFilesOfRecords()
        {
            // The blank line and END are accepted. .hidden.txt differs only by its leading dot,
            // and other.txt only by a trailing non-record line, so only valid.txt may be found.
            string[] records = { "$PNTI,001,1,FA,,5,U,1,0,4530.000,N,06315.500,W,", "", "$PNTI,004,1,FR,2,0,", "END" };
            string valid = Write("valid.txt", records);
            Write(".hidden.txt", records);
            Write("other.txt", records.Append("notes").ToArray());

            var found = ImportWaypointRouteFile.FindValid6000iRouteWaypointFiles(new[] { _Folder });

            Assert.Equal(new[] { valid }, found.Cast<string>());
        }

        [Fact]
        public void ImportFile_ReportsBadWaypointRecords_AndSavesNone()
        {
            // Each line breaks one field of an otherwise valid 001 record: a name of only spaces,
            // the avoidance, the icon, the hemisphere letter and the latitude digits; the last
            // line is cut short.
            string report = Import(
                "$PNTI,001,1,  ,,5,U,1,0,4530.000,N,06315.500,W,",
                "$PNTI,001,1,EA,,x,U,1,0,4530.000,N,06315.500,W,",
                "$PNTI,001,1,EB,,5,U,x,0,4530.000,N,06315.500,W,",
                "$PNTI,001,1,EC,,5,U,1,0,4530.000,N,06315.500,Q,",
                "$PNTI,001,1,ED,,5,U,1,0,45x0.000,N,06315.500,W,",
                "$PNTI,001");

            Assert.Contains("Line 1: waypoint has no name", report);
            Assert.Contains("Line 2: invalid avoidance distance", report);
            Assert.Contains("Line 3: invalid icon number", report);
            Assert.Contains("Line 4: invalid position 4530.000 N 06315.500 Q", report);
            Assert.Contains("Line 5: invalid position 45x0.000 N 06315.500 W", report);
            Assert.Contains("Line 6: invalid line", report);
            Assert.Contains("0 waypoints created", report);
            Assert.Null(StoredWaypoint("EA"));
        }

        [Fact]
        public void ImportFile_ReportsBadRouteRecords_AndSavesNone()
        {
            // RW is valid. The point line refers to route 0, the route name is a single space, RB
            // has x in a numeric field, and subtype 9 is unknown.
            string report = Import(
                "$PNTI,001,1,RW,,5,U,1,0,4530.000,N,06315.500,W,",
                "$PNTI,004,3,0,1,RW,",
                "$PNTI,004,1, ,2,0,",
                "$PNTI,004,1,RB,x,0,",
                "$PNTI,004,9,a,b,c,");

            Assert.Contains("Line 2: invalid line", report);
            Assert.Contains("Line 3: route has no name", report);
            Assert.Contains("Line 4: invalid line", report);
            Assert.Contains("Line 5: route record type 9 skipped", report);
            Assert.Contains("0 routes created, 0 not created", report);
            Assert.False(StoredWaypoint("RW").InRoute);
        }
    }
}
