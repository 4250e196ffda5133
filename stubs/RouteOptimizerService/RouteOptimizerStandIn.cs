// Stand-in for the route optimization service (RouteOptimizerService.svc) that RouteOptimizerUtility
// calls, which cannot be had here. It listens on 127.0.0.1 and answers SOAP 1.1 as BasicHttpBinding
// sends it, at .../RouteOptimizerService.svc/soap, with the library's own data contracts. It solves
// for one vehicle by nearest neighbour: from the start stop, always on to the nearest stop whose
// dependency is served, ending at the end stop; a stop that cannot be reached before its window
// closes is left out. Run it as: mono RouteOptimizerStandIn.exe PORT
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using LordeVan.Utilities.RouteOptimizerService;

namespace RouteOptimizerStandIn
{
    /// <summary>
    /// Answers each request on a thread-pool thread. Answer takes the first element under the SOAP
    /// Body and reads its arguments with DataContractSerializer. It writes the result back inside
    /// an envelope, under the called name with Response added. A StopException becomes status 500
    /// with a SOAP fault carrying a WebErrorContainer detail. Solve keeps no state between calls,
    /// so requests do not share data.
    /// </summary>
    public class RouteOptimizerStandIn : IDisposable
    {
        /// <summary>
        /// Used when the vehicle's averageSpeed is 0.
        /// </summary>
        public const int DefaultSpeedKmh = 50;

        private const string SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";
        private const string ServiceNs = "http://tempuri.org/";

        private readonly HttpListener _listener = new HttpListener();

        public RouteOptimizerStandIn(int port)
        {
            Url = "http://127.0.0.1:" + port + "/RouteOptimizerService/RouteOptimizerService.svc/soap";
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public string Url { get; }

        public static void Main(string[] args)
        {
            using (var standIn = new RouteOptimizerStandIn(int.Parse(args[0])))
            {
                Console.WriteLine("Route optimizer stand-in at " + standIn.Url);
                Thread.Sleep(Timeout.Infinite);
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private void Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            using (HttpListenerResponse response = context.Response)
            {
                if (!context.Request.Url.AbsolutePath.EndsWith("/RouteOptimizerService.svc/soap", StringComparison.OrdinalIgnoreCase))
                {
                    response.StatusCode = 404;
                    return;
                }
                XElement operation = XDocument.Load(context.Request.InputStream).Root
                    .Element(XName.Get("Body", SoapNs)).Elements().First();
                // Mono's client names the Task form's body OptimizeRouteAsync where .NET Framework
                // says OptimizeRoute: the answer goes back under the name that was called.
                string name = operation.Name.LocalName;
                object result;
                try
                {
                    if (name.StartsWith("OptimizeRoute"))
                    {
                        result = Solve(Read<RoutingSolutionRequest>(operation.Element(XName.Get("request", ServiceNs))));
                    }
                    else if (name.StartsWith("GenerateDateTime"))
                    {
                        Func<string, int> part = p => (int)operation.Element(XName.Get(p, ServiceNs));
                        result = new DateTime(part("year"), part("month"), part("day"), part("hour"), part("minutes"), part("seconds"));
                    }
                    else if (name.StartsWith("GetConfig"))
                    {
                        result = "stand-in; vehicles: 1; default speed: " + DefaultSpeedKmh + " km/h";
                    }
                    else
                    {
                        throw new StopException(400, "Unknown operation", "No operation " + name + ".");
                    }
                }
                catch (StopException fault)
                {
                    response.StatusCode = 500;
                    Write(response, w => WriteFault(w, fault));
                    return;
                }
                Write(response, w =>
                {
                    w.WriteStartElement(name + "Response", ServiceNs);
                    new DataContractSerializer(result.GetType(), name + "Result", ServiceNs).WriteObject(w, result);
                    w.WriteEndElement();
                });
            }
        }

        private static T Read<T>(XElement element)
        {
            using (XmlReader reader = element.CreateReader())
            {
                return (T)new DataContractSerializer(typeof(T), element.Name.LocalName, element.Name.NamespaceName).ReadObject(reader);
            }
        }

        private static void Write(HttpListenerResponse response, Action<XmlWriter> body)
        {
            response.ContentType = "text/xml; charset=utf-8";
            var buffer = new MemoryStream();
            using (XmlWriter w = XmlWriter.Create(buffer, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
            {
                w.WriteStartElement("s", "Envelope", SoapNs);
                w.WriteStartElement("s", "Body", SoapNs);
                body(w);
                w.WriteEndElement();
                w.WriteEndElement();
            }
            response.ContentLength64 = buffer.Length;
            buffer.WriteTo(response.OutputStream);
        }

        private static void WriteFault(XmlWriter w, StopException fault)
        {
            w.WriteStartElement("s", "Fault", SoapNs);
            w.WriteElementString("faultcode", "s:Client");
            w.WriteElementString("faultstring", fault.Message);
            w.WriteStartElement("detail");
            new DataContractSerializer(typeof(WebErrorContainer)).WriteObject(w, new WebErrorContainer { errorCode = fault.ErrorCode, generalMsg = fault.Message, detailedMsg = fault.DetailedMsg });
            w.WriteEndElement();
            w.WriteEndElement();
        }

        /// <summary>
        /// Routes every stop for the first vehicle, or leaves it out when its window has closed.
        /// </summary>
        public static RoutingSolutionResponse Solve(RoutingSolutionRequest request)
        {
            List<StopConfigurationRequest> stops = (request.route ?? new StopConfigurationRequest[0]).ToList();
            StopConfigurationRequest missing = stops.FirstOrDefault(s => s.location == null);
            if (missing != null)
            {
                throw new StopException(400, "Invalid stop", "Stop " + missing.id + " (" + missing.description + ") has no location.");
            }
            var response = new RoutingSolutionResponse { optimizedRoutes = new RoutingSolutionResponseConfiguration[0], stopsNotServiced = new stopConfigurationResponse[0] };
            if (stops.Count == 0)
            {
                return response;
            }
            int speed = request.fleet?.FirstOrDefault()?.averageSpeed ?? 0;
            double kmPerMinute = (speed > 0 ? speed : DefaultSpeedKmh) / 60.0;

            var requestedIds = new HashSet<int>(stops.Select(s => s.id));
            StopConfigurationRequest start = stops.FirstOrDefault(s => s.isStartOfRoute) ?? stops[0];
            StopConfigurationRequest end = stops.FirstOrDefault(s => s.isEndOfRoute && s != start);
            stops.Remove(start);
            stops.Remove(end);

            var served = new List<stopConfigurationResponse>();
            var notServiced = new List<stopConfigurationResponse>();
            var servedIds = new HashSet<int> { start.id };
            DateTime clock = start.requestedArrivalTime ?? start.requestedDepartureTime ?? DateTime.Now;
            clock = Serve(start, clock, served);
            StopConfigurationRequest at = start;
            while (true)
            {
                StopConfigurationRequest next = stops
                    .Where(s => s.dependentUponStop == null || servedIds.Contains(s.dependentUponStop.Value) || !requestedIds.Contains(s.dependentUponStop.Value))
                    .OrderBy(s => Distance(at, s)).FirstOrDefault();
                if (next == null)
                {
                    break;
                }
                stops.Remove(next);
                DateTime arrival = clock.AddMinutes(Distance(at, next) / kmPerMinute);
                if (Late(next, arrival))
                {
                    notServiced.Add(new stopConfigurationResponse { description = next.description });
                    continue;
                }
                clock = Serve(next, arrival, served);
                servedIds.Add(next.id);
                at = next;
            }
            // Stops that wait on a stop that was left out are left out too.
            notServiced.AddRange(stops.Select(s => new stopConfigurationResponse { description = s.description }));
            if (end != null)
            {
                DateTime arrival = clock.AddMinutes(Distance(at, end) / kmPerMinute);
                if (Late(end, arrival))
                {
                    notServiced.Add(new stopConfigurationResponse { description = end.description });
                }
                else
                {
                    Serve(end, arrival, served);
                }
            }
            response.optimizedRoutes = new[] { new RoutingSolutionResponseConfiguration { route = served.ToArray(), vehicleServingRoute = new VehicleConfigurationResponse() } };
            response.stopsNotServiced = notServiced.ToArray();
            return response;
        }

        /// <summary>
        /// Service starts on arrival, or when the stop's window opens if that is later; returns the
        /// departure time.
        /// </summary>
        private static DateTime Serve(StopConfigurationRequest stop, DateTime arrival, List<stopConfigurationResponse> served)
        {
            DateTime begin = stop.requestedArrivalTime > arrival ? stop.requestedArrivalTime.Value : arrival;
            DateTime departure = begin.AddMinutes(stop.serviceMinutesAtStop);
            served.Add(new stopConfigurationResponse { description = stop.description, calculatedArrivalTime = arrival, calculatedDepartureTime = departure });
            return departure;
        }

        private static bool Late(StopConfigurationRequest stop, DateTime arrival)
        {
            return stop.requestedDepartureTime != null && arrival > stop.requestedDepartureTime.Value.AddMinutes(stop.graceTimeForStop);
        }

        /// <summary>
        /// Great-circle distance in kilometres.
        /// </summary>
        private static double Distance(StopConfigurationRequest a, StopConfigurationRequest b)
        {
            double rad = Math.PI / 180;
            double dLat = (b.location.latitude - a.location.latitude) * rad;
            double dLon = (b.location.longitude - a.location.longitude) * rad;
            double h = Math.Pow(Math.Sin(dLat / 2), 2)
                + Math.Cos(a.location.latitude * rad) * Math.Cos(b.location.latitude * rad) * Math.Pow(Math.Sin(dLon / 2), 2);
            return 2 * 6371 * Math.Asin(Math.Min(1, Math.Sqrt(h)));
        }

        private class StopException : Exception
        {
            public StopException(int errorCode, string generalMsg, string detailedMsg) : base(generalMsg)
            {
                ErrorCode = errorCode;
                DetailedMsg = detailedMsg;
            }

            public int ErrorCode { get; }

            public string DetailedMsg { get; }
        }
    }
}
