/*
 * Turns stop lists into requests for the route optimization service, and its answers back into
 * ADODB recordsets. Route stops keyed by a route id go through OptimizeRouteStops, and a driver's
 * on-demand pickup and delivery orders go through OptimizeActiveOnDemandOrders. The ForDriver
 * wrappers first write OptimizableStops into a recordset, then read the solution recordset back
 * into OptimizableStops. Both optimize methods check a configured size limit and call the
 * inherited OptimizeRoute. On any caught exception they log it and return an empty solution
 * recordset with a message from GetRoError. The static additionalInfo string is set at the start
 * of each call and appended to its log lines.
 */
using System.Collections.Generic;
using System.Data;
using LordeVan.Utilities.RouteOptimizerService;
using System.Linq;
using System.Runtime.InteropServices;
using System;
using log4net;
using System.Diagnostics;
using Newtonsoft.Json;
using System.Xml;
using Newtonsoft.Json.Linq;
using System.Text.RegularExpressions;

namespace LordeVan.Utilities.RouteOptimizer
{
    /// <summary>
    /// Registered for COM under a fixed GUID; settings and OptimizeRoute used below come from the
    /// RouteOptimizerUtility base.
    /// </summary>
    [ComVisible(true)]
    [Guid("757c2693-9bcf-49ac-951c-322a6037f0dc")]
    public class RouteOptAdodbUtility : RouteOptimizerUtility
    {
        /// <summary>
        /// Size limits read once by the static constructor and shared by every instance; the stop
        /// limit does not count the driver's own stop.
        /// </summary>
        public static int maxAllowedStopsForOptimization, maxAllowedOrdersForOptimization;
        public int lateCostCoefficient { get; set; } = 700;
        public int earlyCostCoefficient { get; set; }
        private const string MAX_ALLOWED_STOPS_EXCEEDED = "The number of requested stops ({0}) exceeds the maximum number of stops allowed for optimization ({1}).";
        private const string MAX_ALLOWED_ORDERS_EXCEEDED = "The number of requested orders ({0}) exceeds the maximum number of orders allowed for optimization ({1}).";
        public static string LogMode = "ERROR : ";
        public static string additionalInfoLog = " - See log for additional details";
        /// <summary>
        /// Context text appended to log entries; each optimize call overwrites it with the route or
        /// driver id, and being static it is shared by all instances.
        /// </summary>
        public static string additionalInfo = "Unknown ID";
        /// <summary>
        /// Service call time and route count shown in the timing log lines; the methods here only
        /// read them.
        /// </summary>
        public static long NSLTime = 0;
        public static int NSLNbRoutes = 0;

        private static ILog _log { get; } = LogManager.GetLogger(typeof(RouteOptAdodbUtility));

        /// <summary>
        /// Runs once, before the class is first used, so the limits keep the config values read at
        /// that moment.
        /// </summary>
        static RouteOptAdodbUtility()
        {
            maxAllowedStopsForOptimization = ConfigUtility.GetMaxAllowedStopsForOptimization();
            maxAllowedOrdersForOptimization = ConfigUtility.GetMaxAllowedOrdersForOptimization();
        }

        /// <summary>
        /// Probes the service with a single stop at 0,0, passing 300000 where the optimize methods
        /// pass settings.maxMillis. It returns true on success; otherwise it logs and throws a new
        /// Exception carrying only the original message, so it never returns false.
        /// </summary>
        public bool TestServiceIsUp()
        {
            try
            {
                var stops = new List<StopConfigurationRequest>
                {
                    RouteOptTools.StopConfigHelper(null, 0, 0, false, false, 15, 5, null, null)
                };
                OptimizeRoute(RouteOptTools.RoutingSolutionHelper(stops, null, 300000, 10000, 0, 0, 0));

                return true;
            }
            catch (Exception ex)
            {
                _log.Error("ERROR" + additionalInfo, ex);
                throw new Exception("Error: " + ex.Message);
            }
        }

        /**
         * Wrapper function to convert the ADODB.Recordset into a clean object.
         */
        public OptimizableStops OptimizeActiveOnDemandOrdersForDriver(OptimizableStops ordersToOptimize, int syradexId, int driverId)
        {
            // Every row gets this driverId; OptimizeActiveOnDemandOrders reads DriverID from the
            // first row for its log text.
            ADODB.Recordset recordSet = MapOptimizableOrdersToRecordSet(ordersToOptimize, driverId);
            // Failures are caught inside, so solution still holds a recordset and message; on that
            // path status is the enum default.
            OptimizationSolution solution = OptimizeActiveOnDemandOrders(recordSet, syradexId);

            // The mapped-back stops take driverId from this parameter, not from the recordset.
            return MapRecordsetToOptimizableOrders(solution.solution, driverId, solution.status, solution.message);
        }

        /**
         * Wrapper function to convert the ADODB.Recordset into a clean object.
         */
        public OptimizableStops OptimizeRouteStopsForDriver(OptimizableStops ordersToOptimize, int syradexId, string routeId)
        {
            // routeId is written to every row; OptimizeRouteStops reads RouteID from the first row
            // for its log text.
            ADODB.Recordset recordSet = MapOptimizableRouteOrdersToRecordSet(ordersToOptimize, routeId);
            OptimizationSolution solution = OptimizeRouteStops(recordSet, syradexId);

            return MapRouteRecordsetToOptimizableOrders(solution.solution, solution.status, solution.message);
        }

        /// <summary>
        /// Optimizes fixed route stops: each row becomes one StopConfigurationRequest, and the
        /// response is rebuilt into a recordset using the original rows kept by PKID.
        /// </summary>
        public OptimizationSolution OptimizeRouteStops(ADODB.Recordset unorderedStops, int syradexId)
        {
            Stopwatch stopWatch = Stopwatch.StartNew(); // Start chronometer
            try
            {
                // Positions on the first row so the RouteID for the log text is read from it.
                if (unorderedStops.RecordCount > 0)
                {
                    unorderedStops.MoveFirst();
                }

                additionalInfo = string.Format(" (Route ID Being Optimized : {0})", unorderedStops.Fields["RouteID"].Value.ToString());

                //Check the request us not exceeding predetermined limits
                if(unorderedStops.RecordCount - 1 > maxAllowedStopsForOptimization) //Minus the driver stop
                {
                    // One row is the driver stop, so with a limit of 50, 51 rows pass and 52 rows
                    // (51 stops) throw; the catch below turns this into an empty solution carrying
                    // this message.
                    string message = String.Format(MAX_ALLOWED_STOPS_EXCEEDED, unorderedStops.RecordCount - 1, maxAllowedStopsForOptimization);
                    throw new DataException(message);
                }

                // Original row values keyed by PKID for rebuilding the solution; a repeated PKID
                // makes Add throw, which also ends in the empty-solution path.
                Dictionary<string, Dictionary<string, string>> dictStops = new Dictionary<string, Dictionary<string, string>>();
                List<StopConfigurationRequest> stops = new List<StopConfigurationRequest>();

                var recordListInitial = RouteOptAdodbRouteStopUtility.ConvertRecordSetToIEnumerable(unorderedStops);
                // Reassigned on each row, so the flags reflect only the current row: a 'start' row
                // is flagged start, an 'end' row end, any other neither.
                bool validStart = false, validEnd = false;
                foreach (Dictionary<string, string> review in recordListInitial)
                {
                    string stopType = review["stoptype"].ToString().ToLower();
                    validStart = stopType == "start";
                    validEnd = stopType == "end";
                    DateTime? from = null;
                    DateTime? to = null;
                    DateTime tFrom;
                    // Unparsable or empty from/to text leaves that bound null instead of failing.
                    if (DateTime.TryParse(review["from"], out tFrom))
                    {
                        from = tFrom;
                    }
                    DateTime tTo;
                    if (DateTime.TryParse(review["to"], out tTo))
                    {
                        to = tTo;
                    }
                    // A to value at exactly midnight (hour, minute and second all zero) drops both
                    // bounds; e.g. to 00:00:00 gives no window at all, while to 17:30:00 keeps it.
                    if (to != null && to.Value.Hour + to.Value.Minute + to.Value.Second == 0)
                    {
                        from = null;
                        to = null;
                    }

                    dictStops.Add(review["pkid"], review);
                    // double.Parse throws on unparsable coordinates, ending in the empty-solution
                    // path; every stop gets the same service and grace times from settings.
                    stops.Add(RouteOptTools.StopConfigHelper(review["pkid"], double.Parse(review["lat"]), double.Parse(review["lon"]), validStart, validEnd,
                        settings.serviceTimeAtStop, settings.routeGraceTime,
                       from, to));
                }

                stops = RouteOptTools.RemoveExtraStartAndEndStops(stops);
                RoutingSolutionRequest request = RouteOptTools.RoutingSolutionHelper(stops, null, settings.maxMillis, 10000, 0, 0, syradexId);
                RoutingSolutionResponse response = OptimizeRoute(request);
                ADODB.Recordset recordSet = RouteOptAdodbRouteStopUtility.ConvertSolutionToRecordSet(response, dictStops);

                stopWatch.Stop();
                // Logged only on success; the total includes the conversions on both sides of the
                // service call.
                _log.Info(string.Format("{0} Total time : {1}, Time calling NSL : {2}, Nb of routes: {3}", additionalInfo, stopWatch.ElapsedMilliseconds, NSLTime, NSLNbRoutes));
                return new OptimizationSolution(recordSet, RouteOptTools.GetOptimizationStatus(response));
            }
            catch (Exception ex)
            {
                _log.Error("ERROR" + additionalInfo, ex);
                // The inner exception's message is used when present, else the outer one;
                // GetRoError reduces it to the service's error text when it holds a
                // WebErrorContainer.
                if (ex.InnerException != null)
                    return new OptimizationSolution(RouteOptAdodbOnDemandUtility.GetEmptySolutionRecordSet(), GetRoError(ex.InnerException.Message));
                else
                    return new OptimizationSolution(RouteOptAdodbOnDemandUtility.GetEmptySolutionRecordSet(), GetRoError(ex.Message));
            }
        }
        /// <summary>
        /// Turns an error message into readable text. If it contains a WebErrorContainer element,
        /// the first one is parsed as XML, converted to JSON and formatted as generalMsg (code
        /// errorCode) followed by detailedMsg. E.g. Bad request, 400 and Invalid stop give 'Bad
        /// request (code 400) \r\n\r\n Invalid stop'. Otherwise the message is returned unchanged.
        /// </summary>
        public string GetRoError(string messageError)
        {
            string textoFinal = string.Empty;
            try
            {
                // Lazy match across line breaks, so it ends at the first closing tag; the three
                // groups joined back give the whole element, and the break below keeps only the
                // first match.
                string regex = @"(<WebErrorContainer)([\S\s]*?)(</WebErrorContainer>)";
                MatchCollection matches = Regex.Matches(messageError, regex);
                if(matches.Count > 0)
                {
                    foreach(Match match in matches)
                    {
                        textoFinal += match.Groups[1]?.ToString();
                        textoFinal += match.Groups[2]?.ToString();
                        textoFinal += match.Groups[3]?.ToString();
                        break;
                    }
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(textoFinal);

                    // Omitting the root makes detailedMsg, errorCode and generalMsg top-level
                    // keys; an empty element is a JSON null, which reads as an empty string.
                    JObject o = JObject.Parse(JsonConvert.SerializeXmlNode(doc, Newtonsoft.Json.Formatting.Indented, true));
                    string detailedMsg = o["detailedMsg"] != null ? o["detailedMsg"].ToString() : "";
                    string erroCode = o["errorCode"] != null ? o["errorCode"].ToString(): "";
                    string generalMsg = o["generalMsg"] != null ? o["generalMsg"].ToString() : "";  
                    textoFinal = generalMsg + " (code "+erroCode+") \r\n\r\n "+ detailedMsg;
                }
                else
                {
                    textoFinal = messageError;
                }
            }catch(Exception)
            {
                // Any XML or JSON failure falls back to the raw message, so malformed markup does
                // not make this method throw.
                textoFinal = messageError;
            }

            return textoFinal;
        }
        /// <summary>
        /// Builds the route input recordset; orders must not be null here, since foreach over null
        /// throws, whereas the on-demand mapper checks for null.
        /// </summary>
        private ADODB.Recordset MapOptimizableRouteOrdersToRecordSet(OptimizableStops orders, string routeId)
        {
            ADODB.Recordset recordSet = RouteOptAdodbOnDemandUtility.GetEmptyRouteOptimizationRecordSet();

            foreach (OptimizableStop order in orders)
            {
                recordSet.AddNew();
                MapBaseOrderFieldsToRecordset(recordSet, order);

                recordSet.Fields["StopType"].Value = order.stopType;
                recordSet.Fields["RouteId"].Value = routeId;

                recordSet.Update();
            }

            return recordSet;
        }

        /// <summary>
        /// Status and message are set before the rows, so a failed optimization still returns them
        /// with an empty list.
        /// </summary>
        private OptimizableStops MapRouteRecordsetToOptimizableOrders(ADODB.Recordset recordSet, RouteOptTools.OptStatus status, string message)
        {
            OptimizableStops stopList = new OptimizableStops();
            stopList.optimizationStatus = status;
            stopList.optimizationMessage = message;

            // Only entered when rows exist, so an empty recordset never reaches the field reads;
            // the loop ends once MoveNext leaves the rows.
            if (recordSet.RecordCount > 0)
            {
                recordSet.MoveFirst();
                do
                {
                    OptimizableStop order = new OptimizableStop();
                    MapBaseRecordsetFields(order, recordSet);
                    order.stopType = recordSet.Fields["StopType"].Value;

                    stopList.Add(order);
                    recordSet.MoveNext();
                } while (!(recordSet.EOF == true || recordSet.BOF == true));
            }

            return stopList;
        }

        /// <summary>
        /// Same as the route mapper, but it reads Type instead of StopType, accepts a null
        /// recordset and stamps every stop with driverId.
        /// </summary>
        private OptimizableStops MapRecordsetToOptimizableOrders(ADODB.Recordset recordSet, int driverId, RouteOptTools.OptStatus status, string message)
        {
            OptimizableStops stopList = new OptimizableStops();
            stopList.optimizationStatus = status;
            stopList.optimizationMessage = message;

            if (recordSet != null && recordSet.RecordCount > 0)
            {
                recordSet.MoveFirst();
                do
                {
                    OptimizableStop order = new OptimizableStop();
                    MapBaseRecordsetFields(order, recordSet);
                    order.stopType = recordSet.Fields["Type"].Value;
                    order.driverId = driverId;

                    stopList.Add(order);
                    recordSet.MoveNext();
                } while (!(recordSet.EOF == true || recordSet.BOF == true));
            }

            return stopList;
        }

        /**
         * Helper function to map to common fields between the different input and output orders.
         */
        private void MapBaseOrderFieldsToRecordset(ADODB.Recordset recordSet, OptimizableStop order)
        {
            recordSet.Fields["PKID"].Value = order.id;
            // Sequence and the from/to window are stored as text; OptimizeRouteStops parses
            // from/to back with DateTime.TryParse, so text that does not parse gives no bound.
            recordSet.Fields["Sequence"].Value = order.sequence.ToString();
            recordSet.Fields["address"].Value = order.address;
            recordSet.Fields["time"].Value = order.time;
            recordSet.Fields["lat"].Value = order.lat;
            recordSet.Fields["lon"].Value = order.lon;
            recordSet.Fields["from"].Value = order.from.ToString();
            recordSet.Fields["to"].Value = order.to.ToString();
        }

        /**
         * Helper function to map common fields between the different output orders.
         */
        private void MapBaseRecordsetFields(OptimizableStop order, ADODB.Recordset recordSet)
        {
            // Only id, sequence, address, time and ETA come back; coordinates and the window are
            // not read from the output.
            order.id = recordSet.Fields["PKID"].Value;
            order.sequence = recordSet.Fields["Sequence"].Value;
            order.address = recordSet.Fields["address"].Value;
            order.time = recordSet.Fields["time"].Value;
            // A database null ETA becomes null rather than a DBNull object.
            order.eta = recordSet.Fields["ETA"].Value is DBNull ? null : recordSet.Fields["ETA"].Value;
        }

        private ADODB.Recordset MapOptimizableOrdersToRecordSet(OptimizableStops orders, int driverId)
        {
            ADODB.Recordset recordSet = RouteOptAdodbOnDemandUtility.GetEmptyInputRecordSet();
            // A null list yields the empty input recordset instead of throwing.
            if (orders != null)
            {
                foreach (OptimizableStop order in orders)
                {
                    recordSet.AddNew();
                    recordSet.Fields["PKID"].Value = order.id;
                    recordSet.Fields["DriverId"].Value = driverId;
                    recordSet.Fields["Type"].Value = order.stopType;
                    recordSet.Fields["address"].Value = order.address;
                    recordSet.Fields["time"].Value = order.time;
                    recordSet.Fields["ETA"].Value = order.eta;
                    recordSet.Fields["lat"].Value = order.lat;
                    recordSet.Fields["lon"].Value = order.lon;
                    recordSet.Fields["from"].Value = order.from.ToString();
                    recordSet.Fields["to"].Value = order.to.ToString();
                    recordSet.Fields["Sequence"].Value = order.sequence.ToString();
                    recordSet.Update();
                }
            }

            return recordSet;
        }

        /// <summary>
        /// Optimizes a driver's on-demand orders. ConvertRecordSetToDictionary splits the rows into
        /// orders keyed by a decimal id plus the driver's position. Each order is expanded into
        /// stops, and the driver's position is added as one more stop before the request is sent.
        /// </summary>
        public OptimizationSolution OptimizeActiveOnDemandOrders(ADODB.Recordset unorderedOnDemandOrders, int syradexId)
        {
            Stopwatch stopWatch = Stopwatch.StartNew(); // Start chronometer
            try
            {
                if (unorderedOnDemandOrders.RecordCount > 0)
                {
                    unorderedOnDemandOrders.MoveFirst();
                }

                additionalInfo = string.Format(" (Driver ID Being Optimized : {0})", unorderedOnDemandOrders.Fields["DriverID"].Value.ToString());

                RecordSetTranslation trans = RouteOptAdodbOnDemandUtility.ConvertRecordSetToDictionary(unorderedOnDemandOrders);
                Dictionary<decimal, OnDemandOrder> inputs = trans.orders;

                //Check the request us not exceeding predetermined limits
                if (inputs.Count > maxAllowedOrdersForOptimization)
                {
                    // The limit counts orders, while the request will hold the stops each order
                    // expands into plus the driver's stop.
                    string message = String.Format(MAX_ALLOWED_ORDERS_EXCEEDED, inputs.Count, maxAllowedOrdersForOptimization);
                    throw new DataException(message);
                }

                routingLocation driverPosition = trans.driverPosition;

                // Stop ids are the order key prefixed with P for pickup and D for delivery, e.g.
                // key 42 gives P42 and D42.
                List<StopConfigurationRequest> stops =
                    inputs.SelectMany(kv => RouteOptTools.GetOnDemandStops("P" + kv.Key.ToString(),
                        kv.Value.origin.lat, kv.Value.origin.lon,
                        kv.Value.origin.from, kv.Value.origin.to,
                        "D" + kv.Key.ToString(),
                        kv.Value.dest.lat, kv.Value.dest.lon,
                        kv.Value.dest.from, kv.Value.dest.to,
                        settings.pickupServiceTime, settings.deliveryServiceTime,
                        settings.pickupGraceTime, settings.deliveryGraceTime))
                          .ToList();

                // The driver's position is appended as stop -1, an id no P- or D-prefixed id can
                // equal.
                stops.Add(RouteOptTools.GetRoutedStop("-1", driverPosition.lat, driverPosition.lon,
                    driverPosition.from, driverPosition.to,
                    false, true,
                    settings.serviceTimeAtStop, settings.routeGraceTime,
                    100, 20));

                RoutingSolutionRequest request = RouteOptTools.RoutingSolutionHelper(stops, null, settings.maxMillis, 10000, 0, 0, syradexId);
                RoutingSolutionResponse response = OptimizeRoute(request);
                ADODB.Recordset recordSet = RouteOptAdodbOnDemandUtility.ConvertSolutionToRecordSet(response, trans);

                stopWatch.Stop();
                _log.Info(string.Format("{0} Total time : {1}, Time calling NSL : {2}, Nb of routes: {3}", additionalInfo, stopWatch.ElapsedMilliseconds, NSLTime, NSLNbRoutes));
                return new OptimizationSolution(recordSet, RouteOptTools.GetOptimizationStatus(response));
            }
            catch (Exception ex)
            {
                _log.Error("ERROR" + additionalInfo, ex);
                // Same failure handling as OptimizeRouteStops: empty solution recordset, message
                // via GetRoError, status left at its default.
                if (ex.InnerException != null)
                    return new OptimizationSolution(RouteOptAdodbOnDemandUtility.GetEmptySolutionRecordSet(), GetRoError(ex.InnerException.Message));
                else
                    return new OptimizationSolution(RouteOptAdodbOnDemandUtility.GetEmptySolutionRecordSet(), GetRoError(ex.Message));
            }
        }

        public bool IsValidURL(string url)
        {
            Uri uriResult;
            bool result = Uri.TryCreate(url, UriKind.Absolute, out uriResult)
                && (uriResult.Scheme == Uri.UriSchemeHttp || uriResult.Scheme == Uri.UriSchemeHttps);
            return result;
        }
    }
}
