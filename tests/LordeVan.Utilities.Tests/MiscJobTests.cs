/*
 * Covers four separate services: log4net output from SyradexLogging's VB6 error entry point,
 * running script text against objects passed in, reading polygons out of KML text, and loading and
 * saving a cloud configuration as JSON. The logging test routes log4net into an in-memory appender
 * and filters the captured events by logger name. The other tests call their object directly and
 * check what it returns or what it changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LordeVan.Utilities.CloudUtils;
using LordeVan.Utilities.JavaScript;
using LordeVan.Utilities.Logging;
using LordeVan.Utilities.Polygon;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using Xunit;

namespace LordeVan.Utilities.Tests
{
    public class MiscJobTests
    {
        public class Order
        {
            public string Name { get; set; }
            public int Count { get; set; }
        }

        [Fact]
        public void Vb6ErrorsAreLoggedAsJsonAtTheirLevel()
        {
            var appender = new MemoryAppender();
            // Configuring the logging assembly's repository with a MemoryAppender keeps every
            // event in memory, so the test can read the events back.
            BasicConfigurator.Configure(LogManager.GetRepository(typeof(SyradexLogging).Assembly), appender);
            var logging = new SyradexLogging();

            // The ninth argument, 77, is what appears as syradexId, and the last argument, warn,
            // selects the Warn level.
            logging.LogVB6(13, "Type mismatch", "VBRuntime", "modMain", "Save", 42, "Billing", "1.2", "77", "g-1", "warn");
            // LogType 1 logs at Info and an unrecognised word such as loud at Error. 9 produces no
            // Billing event, since only three logger names are expected below.
            logging.LogVB6(5, "Bad call", "VBRuntime", "modMain", "Load", 7, "Billing", LogType: "1");
            logging.LogVB6(6, "Overflow", "VBRuntime", "modMain", "Sum", 8, "Billing", LogType: "loud");
            logging.LogVB6(7, "Lost", "VBRuntime", "modMain", "Lost", 9, "Billing", LogType: "9");

            // Logger names join LordeVan, the application name, the module and the procedure with
            // dots. Filtering on the prefix keeps out events from other loggers.
            LoggingEvent[] events = appender.GetEvents().Where(e => e.LoggerName.StartsWith("LordeVan.Billing.")).ToArray();
            Assert.Equal(new[] { "LordeVan.Billing.modMain.Save", "LordeVan.Billing.modMain.Load", "LordeVan.Billing.modMain.Sum" }, events.Select(e => e.LoggerName));
            Assert.Equal(new[] { Level.Warn, Level.Info, Level.Error }, events.Select(e => e.Level));
            // The message body is JSON, with the error number unquoted and the description as a
            // string.
            Assert.Contains("\"errNum\":13,\"errDesc\":\"Type mismatch\"", events[0].RenderedMessage);
            Assert.Contains("\"syradexId\":\"77\"", events[0].RenderedMessage);
        }

        [Fact]
        public void ScriptsReadAndChangeTheObjectsTheyAreHanded()
        {
            var order = new Order { Name = "box", Count = 3 };
            var totals = new List<int>();

            // Objects reach the script in argument order as inObject0, inObject1 and so on, and
            // the script changes the real instances. Count 3 doubled adds 6 to the list.
            new JavascriptProcessing().processJS("inObject0.Name = inObject0.Name + '!'; inObject1.Add(inObject0.Count * 2);", order, totals);
            // Only one object is passed here, so inObject1 reads as null and Count becomes 10.
            new JavascriptProcessing().processJSVB6("inObject0.Count = inObject1 == null ? 10 : -1;", order);

            Assert.Equal("box!", order.Name);
            Assert.Equal(new[] { 6 }, totals);
            Assert.Equal(10, order.Count);
        }

        [Fact]
        public void KmlPolygonsAreReadInEitherNamespace()
        {
            // Each coordinate tuple is longitude, latitude and altitude. The whitespace between
            // tuples differs per placemark, and the third placemark has no name.
            string kml = "<kml xmlns=\"http://www.opengis.net/kml/2.2\"><Document>" +
                         "<Placemark><name>North</name><Polygon><outerBoundaryIs><LinearRing><coordinates>\n1.5,2.5,0 3,4,0\n</coordinates></LinearRing></outerBoundaryIs></Polygon></Placemark>" +
                         "<Placemark><name>South</name><Polygon><outerBoundaryIs><LinearRing><coordinates>\n\t\t\t\t-7.25,8,0.0 9,-10,0 \n\t\t\t</coordinates></LinearRing></outerBoundaryIs></Polygon></Placemark>" +
                         "<Placemark><Polygon><outerBoundaryIs><LinearRing><coordinates>1,0.5,120\n\t2,-0.25,80.5</coordinates></LinearRing></outerBoundaryIs></Polygon></Placemark>" +
                         "</Document></kml>";

            // The result holds one row per polygon, with the name in the first column and the
            // point list in the second.
            string[,] polygons = new SpatialUtility().ParseKml(kml);

            // Cast reads the array row by row. Each tuple drops its third value and becomes "x y",
            // tuples are joined by commas, and a missing name becomes an empty string.
            Assert.Equal(new[] { "North", "1.5 2.5,3 4", "South", "-7.25 8,9 -10", "", "1 0.5,2 -0.25" }, polygons.Cast<string>());
            // The same document under the other KML namespace must give an equal array through the
            // VB6 entry point.
            string google = kml.Replace("http://www.opengis.net/kml/2.2", "http://earth.google.com/kml/2.2");
            Assert.Equal(polygons, new SpatialUtility().ParseKmlVB6(google));

            string noPolygon = "<kml xmlns=\"http://www.opengis.net/kml/2.2\"><Document><Placemark><name>Pin</name><Point><coordinates>1,2,0</coordinates></Point></Placemark></Document></kml>";
            // A placemark holding only a Point and no Polygon makes ParseKml throw a plain
            // Exception whose message starts with 5 and the parse-error text.
            Assert.StartsWith("5:Error Parsing KML: ", Assert.Throws<Exception>(() => new SpatialUtility().ParseKml(noPolygon)).Message);
        }

        [Fact]
        public void CloudConfigurationLoadsAndWritesItsInstances()
        {
            string json = "{\"domainName\":\"cloud.example\",\"lastUpdate\":\"2026-01-02T03:04:05\",\"instanceInfo\":{" +
                          "\"cx1\":{\"instanceId\":\"i-1\",\"dotNetDbConnectionString\":\"Server=db;User Id=app\",\"vb6DbConnectionString\":\"DSN=db\",\"encryptedDbPass\":\"bm90LWVuY3J5cHRlZA==\"}}}";

            AzureConfig config = AzureConfig.FromJSON(json);

            // Instances are looked up by their keys under instanceInfo, and an unknown key returns
            // null rather than throwing.
            AzureInstanceConfig instance = config.getInstanceConfig("cx1");
            Assert.Equal("i-1", instance.instanceId);
            // The passphrase lives in the machine-level environment, which Mono never has, so the
            // password cannot be decrypted and the connection strings stay as they were.
            Assert.Equal("Server=db;User Id=app", instance.dotNetDbConnectionString);
            Assert.Null(config.getInstanceConfig("cx2"));
            // ToJSON output parses back through FromJSON to the same instance, and domainName
            // keeps its JSON name.
            Assert.Equal("i-1", AzureConfig.FromJSON(config.ToJSON()).getInstanceConfig("cx1").instanceId);
            Assert.Contains("\"domainName\":\"cloud.example\"", config.ToJSON());
        }
    }
}
