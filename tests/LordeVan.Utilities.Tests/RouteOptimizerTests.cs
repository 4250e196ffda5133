/*
 * Exercises RouteOptAdodbUtility and RouteOptTools against a route service that the class fixture
 * starts once on a free loopback port and shares across all tests. Most tests build an ADODB
 * recordset in the RouteFields or OnDemandFields layout, or an OptimizableStops list, with every
 * stop at the same longitude. They then check the returned order, sequence numbers, ETAs and
 * status. The rest cover error text from the service, the reachability check, the static order
 * limit and the request-building helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ADODB;
using LordeVan.Utilities.RouteOptimizer;
using LordeVan.Utilities.RouteOptimizerService;
using Xunit;
using StandIn = RouteOptimizerStandIn.RouteOptimizerStandIn;

namespace LordeVan.Utilities.Tests
{
    /// <summary>
    /// xUnit creates this fixture once for the test class and disposes it after the last test, so
    /// every test talks to the same service.
    /// </summary>
    public class RouteServiceFixture : IDisposable
    {
        public StandIn Service { get; } = new StandIn(TestSupport.FreePort());

        public void Dispose()
        {
            Service.Dispose();
        }
    }

    public class RouteOptimizerTests : IClassFixture<RouteServiceFixture>
    {
        /// <summary>
        /// Each name pairs with the type at the same index in RouteTypes. TestSupport.Recordset
        /// appends them by position, so the two arrays must keep the same length and order.
        /// </summary>
        private static readonly string[] RouteFields = { "PKID", "Sequence", "Address", "lat", "lon", "time", "from", "to", "StopType", "RouteID" };
        private static readonly DataTypeEnum[] RouteTypes =
        {
            DataTypeEnum.adDecimal, DataTypeEnum.adInteger, DataTypeEnum.adVarChar, DataTypeEnum.adDouble, DataTypeEnum.adDouble,
            DataTypeEnum.adVarChar, DataTypeEnum.adVarChar, DataTypeEnum.adVarChar, DataTypeEnum.adVarChar, DataTypeEnum.adVarChar
        };
        /// <summary>
        /// Adds Type, ETA and DriverID to the route layout, with ETA as adDate. Each name again
        /// pairs by index with OnDemandTypes.
        /// </summary>
        private static readonly string[] OnDemandFields = { "PKID", "Type", "Sequence", "Address", "lat", "lon", "ETA", "time", "DriverID", "from", "to" };
        private static readonly DataTypeEnum[] OnDemandTypes =
        {
            DataTypeEnum.adDecimal, DataTypeEnum.adVarChar, DataTypeEnum.adInteger, DataTypeEnum.adVarChar, DataTypeEnum.adDouble, DataTypeEnum.adDouble,
            DataTypeEnum.adDate, DataTypeEnum.adVarChar, DataTypeEnum.adInteger, DataTypeEnum.adVarChar, DataTypeEnum.adVarChar
        };

        /// <summary>
        /// 10:30 yesterday, so a time window ending here has already passed whenever a test runs.
        /// </summary>
        private static readonly DateTime Yesterday = DateTime.Today.AddDays(-1).AddHours(10.5);
        private readonly RouteOptAdodbUtility _optimizer;

        public RouteOptimizerTests(RouteServiceFixture fixture)
        {
            _optimizer = new RouteOptAdodbUtility { url = fixture.Service.Url };
        }

        /// <summary>
        /// Values follow RouteFields order, and longitude is fixed so stops differ only by
        /// latitude. When to is given, the window runs from 30 minutes earlier up to to, both
        /// written as current-culture strings; otherwise both are empty.
        /// </summary>
        private static object[] RouteStop(int id, double lat, string type, DateTime? to = null)
        {
            return new object[] { id, 0, "Stop " + id, lat, -73.57, "9:00", to?.AddMinutes(-30).ToString() ?? "", to?.ToString() ?? "", type, "R7" };
        }

        /// <summary>
        /// Walks the recordset from MoveFirst to EOF. PKID goes through Convert.ToInt32 because it
        /// is an adDecimal field. ETA stays an object because a dropped stop holds DBNull there.
        /// </summary>
        private static List<(int id, int sequence, object eta)> Rows(Recordset rs, string idField = "PKID")
        {
            var rows = new List<(int, int, object)>();
            for (rs.MoveFirst(); !rs.EOF; rs.MoveNext())
            {
                rows.Add((Convert.ToInt32(rs.Fields[idField].Value), (int)rs.Fields["Sequence"].Value, (object)rs.Fields["ETA"].Value));
            }
            return rows;
        }

        [Fact]
        public void OptimizeRouteStopsOrdersTheStopsFromTheStartWithEtas()
        {
            // Rows go in as 2, 3, 1, 4, and stop 1 is the start at latitude 45.50.
            Recordset stops = TestSupport.Recordset(RouteFields, RouteTypes,
                RouteStop(2, 45.52, "stop"), RouteStop(3, 45.60, "stop"), RouteStop(1, 45.50, "start"), RouteStop(4, 45.55, "stop"));

            OptimizationSolution solution = _optimizer.OptimizeRouteStops(stops, 9);

            Assert.Equal(RouteOptTools.OptStatus.SUCCESS, solution.status);
            var rows = Rows(solution.solution);
            // From 45.50 the stops follow rising latitude: 45.52 (2), 45.55 (4), 45.60 (3),
            // regardless of input order.
            Assert.Equal(new[] { 1, 2, 4, 3 }, rows.Select(r => r.id));
            // Sequence numbers are rewritten from 0, replacing the 0 that every input row carried.
            Assert.Equal(new[] { 0, 1, 2, 3 }, rows.Select(r => r.sequence));
            Assert.All(rows, r => Assert.IsType<DateTime>(r.eta));
            Assert.True((DateTime)rows[3].eta > (DateTime)rows[1].eta);
        }

        [Fact]
        public void OptimizeRouteStopsForDriverOrdersTheDriversStops()
        {
            // Stop 8's window closed at 10:30 yesterday, so it cannot be served and turns the
            // status to WARN.
            var stops = new OptimizableStops
            {
                new OptimizableStop { id = 5, stopType = "stop", lat = 45.60, lon = -73.57, address = "far", time = "10:00" },
                new OptimizableStop { id = 6, stopType = "start", lat = 45.50, lon = -73.57, address = "depot", time = "8:00" },
                new OptimizableStop { id = 7, stopType = "stop", lat = 45.51, lon = -73.57, address = "near", time = "9:00" },
                new OptimizableStop { id = 8, stopType = "stop", lat = 45.52, lon = -73.57, address = "missed", time = "9:30", from = Yesterday.AddMinutes(-30), to = Yesterday }
            };

            OptimizableStops result = _optimizer.OptimizeRouteStopsForDriver(stops, 9, "R7");

            Assert.Equal(RouteOptTools.OptStatus.WARN, result.optimizationStatus);
            // The missed stop is still returned, sorted last by sequence, with a null eta.
            Assert.Equal(new[] { "depot", "near", "far", "missed" }, result.OrderBy(s => s.sequence).Select(s => s.address));
            Assert.Equal(new[] { "missed" }, result.Where(s => s.eta == null).Select(s => s.address));
        }

        [Fact]
        public void AStopWhoseWindowHasPassedIsLeftOutWithAWarning()
        {
            Recordset stops = TestSupport.Recordset(RouteFields, RouteTypes,
                RouteStop(1, 45.50, "start"), RouteStop(2, 45.52, "stop", Yesterday), RouteStop(3, 45.53, "stop"));

            OptimizationSolution solution = _optimizer.OptimizeRouteStops(stops, 9);

            Assert.Equal(RouteOptTools.OptStatus.WARN, solution.status);
            var late = Rows(solution.solution).Single(r => r.id == 2);
            // A dropped stop stays in the recordset, with sequence 9999 and a DBNull ETA.
            Assert.Equal(9999, late.sequence);
            Assert.IsType<DBNull>(late.eta);
        }

        [Fact]
        public void OnDemandOrdersArePickedUpBeforeTheyAreDelivered()
        {
            // An order's pickup P and delivery D share a PKID, and the driver's start row is type
            // S. D12 is listed before P12, so input order does not put pickups first.
            Recordset orders = TestSupport.Recordset(OnDemandFields, OnDemandTypes,
                new object[] { 0, "S", 0, "driver", 45.50, -73.57, null, "8:00", 3, "", "" },
                new object[] { 12, "D", 0, "drop 12", 45.51, -73.57, null, "9:00", 3, "", "" },
                new object[] { 12, "P", 0, "pick 12", 45.58, -73.57, null, "9:00", 3, "", "" },
                new object[] { 13, "P", 0, "pick 13", 45.52, -73.57, null, "9:30", 3, "", "" },
                new object[] { 13, "D", 0, "drop 13", 45.60, -73.57, null, "9:30", 3, "", "" });

            OptimizationSolution solution = _optimizer.OptimizeActiveOnDemandOrders(orders, 9);

            Assert.Equal(RouteOptTools.OptStatus.SUCCESS, solution.status);
            var sequence = new List<string>();
            for (solution.solution.MoveFirst(); !solution.solution.EOF; solution.solution.MoveNext())
            {
                sequence.Add(solution.solution.Fields["Type"].Value + Convert.ToInt32(solution.solution.Fields["PKID"].Value));
            }
            // The start comes back as S1, not with the 0 it went in with. After P13 (45.52) and
            // P12 (45.58) comes D13 (45.60). D12 at 45.51, the stop nearest the start, comes last
            // because its pickup must come first.
            Assert.Equal(new[] { "S1", "P13", "P12", "D13", "D12" }, sequence);
        }

        [Fact]
        public void OnDemandOrdersForDriverComeBackInServiceOrder()
        {
            var stops = new OptimizableStops
            {
                new OptimizableStop { id = 12, stopType = "D", lat = 45.51, lon = -73.57, address = "drop 12", time = "9:00" },
                new OptimizableStop { id = 0, stopType = "S", lat = 45.50, lon = -73.57, address = "driver", time = "8:00" },
                new OptimizableStop { id = 12, stopType = "P", lat = 45.58, lon = -73.57, address = "pick 12", time = "9:00" },
                new OptimizableStop { id = 14, stopType = "P", lat = 45.52, lon = -73.57, address = "pick 14", time = "9:00", from = Yesterday.AddMinutes(-30), to = Yesterday },
                new OptimizableStop { id = 14, stopType = "D", lat = 45.53, lon = -73.57, address = "drop 14", time = "9:00", from = Yesterday.AddMinutes(-30), to = Yesterday }
            };

            // The driver id 3 passed here ends up on every returned stop, though no input stop
            // sets it.
            OptimizableStops result = _optimizer.OptimizeActiveOnDemandOrdersForDriver(stops, 9, 3);

            Assert.Equal(RouteOptTools.OptStatus.WARN, result.optimizationStatus);
            // Order 14's window has passed, so both its stops lack an eta and fall out of this
            // filter, and the status is WARN.
            Assert.Equal(new[] { "driver", "pick 12", "drop 12" }, result.Where(s => s.eta != null).OrderBy(s => s.sequence).Select(s => s.address));
            Assert.All(result, s => Assert.Equal(3, s.driverId));
        }

        [Fact]
        public void MoreOrdersThanAllowedGiveTheLimitMessage()
        {
            Recordset orders = TestSupport.Recordset(OnDemandFields, OnDemandTypes,
                new object[] { 0, "S", 0, "driver", 45.50, -73.57, null, "8:00", 3, "", "" },
                new object[] { 12, "P", 0, "pick 12", 45.58, -73.57, null, "9:00", 3, "", "" },
                new object[] { 13, "P", 0, "pick 13", 45.52, -73.57, null, "9:30", 3, "", "" });
            // The limit is static and shared by every instance, so it is saved here and restored
            // in finally. That keeps the value 1 from reaching other tests even when an assertion
            // fails.
            int allowed = RouteOptAdodbUtility.maxAllowedOrdersForOptimization;
            RouteOptAdodbUtility.maxAllowedOrdersForOptimization = 1;
            try
            {
                OptimizationSolution solution = _optimizer.OptimizeActiveOnDemandOrders(orders, 9);

                // Only the two pickups count as orders, not the start row, so 2 is checked against
                // the limit of 1. The solution comes back empty rather than partial.
                Assert.Equal("The number of requested orders (2) exceeds the maximum number of orders allowed for optimization (1).", solution.message);
                Assert.Equal(0, solution.solution.RecordCount);
            }
            finally
            {
                RouteOptAdodbUtility.maxAllowedOrdersForOptimization = allowed;
            }
        }

        [Fact]
        public void TheServicesErrorDetailComesBackAsAMessage()
        {
            // Given only a description, the stop has no location, as the null check further down
            // shows.
            RoutingSolutionRequest request = RouteOptTools.RoutingSolutionHelper(new[] { RouteOptTools.StopConfigHelper("nowhere") });

            var error = Assert.Throws<AggregateException>(() => _optimizer.OptimizeRoute(request));

            // The service's error surfaces inside an AggregateException. GetRoError turns the
            // inner message into text that names the stop by its description.
            Assert.Contains("(nowhere) has no location.", _optimizer.GetRoError(error.InnerException.Message));
            string fault = "<s:Fault><detail><WebErrorContainer xmlns=\"urn:e\"><detailedMsg>Stop 4 has no location.</detailedMsg>" +
                           "<errorCode>400</errorCode><generalMsg>Invalid stop</generalMsg></WebErrorContainer></detail></s:Fault>";
            // GetRoError joins generalMsg, errorCode and detailedMsg as "general (code N) \r\n\r\n
            // detail", even with a namespace on WebErrorContainer.
            Assert.Equal("Invalid stop (code 400) \r\n\r\n Stop 4 has no location.", _optimizer.GetRoError(fault));
            // Text that is not a SOAP fault comes back unchanged.
            Assert.Equal("plain text", _optimizer.GetRoError("plain text"));
        }

        [Fact]
        public void TestServiceIsUpAnswersOnlyWhenTheServiceDoes()
        {
            Assert.True(_optimizer.TestServiceIsUp());

            // FreePort returns a port with no listener, so this URL cannot connect.
            var nowhere = new RouteOptAdodbUtility { url = "http://127.0.0.1:" + TestSupport.FreePort() + "/RouteOptimizerService.svc" };
            // An unreachable service throws an Exception whose message starts with "Error: "
            // rather than returning false.
            Assert.StartsWith("Error: ", Assert.Throws<Exception>(() => nowhere.TestServiceIsUp()).Message);
            Assert.True(nowhere.IsValidURL("https://example.com/x"));
            Assert.False(nowhere.IsValidURL("ftp://example.com/x"));
        }

        [Fact]
        public void RequestBuildersKeepOneStartAndEndAndTieDeliveriesToPickups()
        {
            DateTime nine = DateTime.Today.AddHours(9);
            var stops = new List<StopConfigurationRequest>
            {
                RouteOptTools.StopConfigHelper("9", 1, 1, true, false, requestedArrivalTime: nine),
                RouteOptTools.StopConfigHelper("12", 1, 1, true, false, requestedArrivalTime: nine.AddHours(1)),
                RouteOptTools.StopConfigHelper("104", 1, 1, false, true, requestedArrivalTime: nine.AddHours(3)),
                RouteOptTools.StopConfigHelper("31", 1, 1, false, true, requestedArrivalTime: nine.AddHours(2))
            };

            // Two starts and two ends go in; the fourth and fifth arguments mark start and end.
            RouteOptTools.RemoveExtraStartAndEndStops(stops);

            // "9" at 9:00 keeps the start flag over "12" at 10:00. Among the ends, "104" at 12:00
            // is kept over "31" at 11:00.
            Assert.Equal(new[] { "9" }, stops.Where(s => s.isStartOfRoute).Select(s => s.description));
            Assert.Equal(new[] { "104" }, stops.Where(s => s.isEndOfRoute).Select(s => s.description));

            // Returns the pickup and then the delivery, and the delivery depends on the pickup's
            // id.
            List<StopConfigurationRequest> pair = RouteOptTools.GetOnDemandStops("P1", 1, 2, null, null, "D1", 3, 4, null, null, 10, 5, 2, 1);
            Assert.Equal(pair[0].id, pair[1].dependentUponStop);
            Assert.Null(RouteOptTools.StopConfigHelper("x", 1, null).location);
            // A pickup without a latitude is left out, so only one stop comes back.
            Assert.Single(RouteOptTools.GetOnDemandStops("P2", null, 2, null, null, "D2", 3, 4, null, null, 10, 5, 2, 1));
            Assert.Equal(0, RouteOptTools.GetRoutedStop("R", 1, 2, null, null).dropPenalty);

            RoutingSolutionRequest request = RouteOptTools.RoutingSolutionHelper(pair);
            // The request gets a single vehicle with a load capacity of 10000.
            Assert.Equal(10000, request.fleet.Single().loadCapacity);
            // Null input to GetOptimizationStatus yields ERROR as the tuple's first item.
            Assert.Equal(RouteOptTools.OptStatus.ERROR, RouteOptTools.GetOptimizationStatus(null).Item1);
        }
    }
}
