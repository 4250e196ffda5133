/*
 * Sends a route-optimization problem to a SOAP service and returns the solution. OptimizeRoute
 * blocks on OptimizeRouteAsync and records the elapsed milliseconds and the stop count in NSLTime
 * and NSLNbRoutes. Each async call builds a new client through GetClient, which sizes the binding
 * and its timeouts from settings and normalizes the endpoint with GetSoapUrl. A service fault is
 * read into WebErrorContainer when possible, and every failure is logged and rethrown as a plain
 * Exception whose message is LogMode, then the error text, then additionalInfoLog.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.ServiceModel.Description;
using System.Threading.Tasks;
using LordeVan.Utilities.RouteOptimizerService;
using log4net;
using static LordeVan.Utilities.RouteOptimizer.RouteOptAdodbUtility;
using Mode = LordeVan.Utilities.RouteOptimizerService.Mode;
using EndpointAddress = System.ServiceModel.EndpointAddress;
using FaultException = System.ServiceModel.FaultException;
using BasicHttpBinding = System.ServiceModel.BasicHttpBinding;
using BasicHttpSecurityMode = System.ServiceModel.BasicHttpSecurityMode;
using TimeSpan = System.TimeSpan;

namespace LordeVan.Utilities.RouteOptimizer {
    [ComVisible(true)]
    [Guid("acd4619f-f46a-484b-97e8-9473ad14cfae")]
    public class RouteOptimizerUtility {
        private static ILog _log { get; } = LogManager.GetLogger(typeof(RouteOptimizerUtility));
        public string url { get; set; }
        public long clientTimeout { get; set; }
        /// <summary>
        /// The constructor overwrites timeout; GetClient reads both timeout and requestTimeout from
        /// here.
        /// </summary>
        public RouteOptimizerSettings settings { get; set; } = new RouteOptimizerSettings();

        /// <summary>
        /// clientTimeout is copied into settings.timeout, and GetClient treats it as seconds.
        /// </summary>
        public RouteOptimizerUtility(string url, int clientTimeout) {
            _log.Debug("instantiating with url '" + url + "'");
            this.url = url;
            this.clientTimeout = clientTimeout;
            this.settings.timeout = clientTimeout;
        }

        /// <summary>
        /// The 5-second default becomes at least 15 seconds in GetClient, because the larger of the
        /// two settings is used and 10 is added.
        /// </summary>
        public RouteOptimizerUtility() : this("http://localhost/RouteOptimizerService/RouteOptimizerService.svc/soap", 5) { }

        public RoutingSolutionResponse OptimizeRoute(RoutingSolutionRequest problem) {
            var stopwatch = Stopwatch.StartNew();

            // Task.Run runs the async call on a thread-pool thread, and .Result blocks until it
            // finishes. A failure surfaces as an AggregateException that wraps the Exception
            // thrown by OptimizeRouteAsync.
            RoutingSolutionResponse results = Task.Run(() => this.OptimizeRouteAsync(problem)).Result;

            // The elapsed time includes client creation and the round trip. If the call threw, the
            // logging fields below are not updated.
            stopwatch.Stop();

            //for database logging
            NSLTime = stopwatch.ElapsedMilliseconds;
            // problem.route must not be null here.
            NSLNbRoutes = problem.route.Count();

            return results;
        }

        public async Task<RoutingSolutionResponse> OptimizeRouteAsync(RoutingSolutionRequest problem) {
            _log.Info("Entering OptimizeRoute");
            RouteOptimizerServiceClient client = null;
            try {
                client = GetClient();
                // This check runs after the client is built, so an empty route still creates a
                // client, which finally closes. The method then returns an empty response without
                // calling the service.
                if (problem.route.Length == 0) {
                    return new RoutingSolutionResponse();
                }
                // The await sits inside the try, so service faults reach the catch blocks below.
                return await client.OptimizeRouteAsync(problem);
            } catch (FaultException faultException) {
                WebErrorContainer details = null;
                try {
                    // If the fault has no readable WebErrorContainer detail, the failure is logged
                    // and details stays null.
                    details = faultException.CreateMessageFault().GetDetail<WebErrorContainer>();
                } catch (Exception ex) {
                    _log.Error("ERROR" + additionalInfo,ex);
                }
                
                if (details == null) {
                    _log.Error("ERROR" + additionalInfo,faultException);
                    throw new Exception(LogMode + faultException.Message + additionalInfoLog);
                } 
                // Only detailedMsg is used. The exception thrown next carries the message text but
                // not this exception.
                Exception apiException = new Exception(details.detailedMsg,faultException);
                _log.Error("ERROR" + additionalInfo,apiException);
                throw new Exception(LogMode + apiException.Message + additionalInfoLog);
            } catch (Exception e) {
                _log.Error("ERROR" + additionalInfo,e);
                throw new Exception(LogMode + e.Message + additionalInfoLog);
            } finally {
                // client is null if GetClient threw. The empty catch absorbs that case and any
                // Close failure, so the result or the original exception stands.
                try {
                    client.Close();
                } catch {
                }

                client = null;
                _log.Info("Exiting OptimizeRoute");
            }
        }

        /// <summary>
        /// Name and Namespace must match the service's fault contract for GetDetail to read it.
        /// Only the three DataMember properties are deserialized, so httpStatusCode keeps its
        /// default.
        /// </summary>
        [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/CoreServices.Exceptions", Name = "WebErrorContainer")]
        private class WebErrorContainer {
            public WebErrorContainer() { }

            public WebErrorContainer(string generalMsg, string detailedMsg, int errorCode, HttpStatusCode statusCode) {
                this.generalMsg = generalMsg;
                this.detailedMsg = detailedMsg;
                this.errorCode = errorCode;
                httpStatusCode = statusCode;
            }

            [DataMember]
            public int errorCode { get; set; }
            [DataMember]
            public string generalMsg { get; set; }
            [DataMember]
            public string detailedMsg { get; set; }
            [IgnoreDataMember]
            public HttpStatusCode httpStatusCode { get; set; }
        }

        private RouteOptimizerServiceClient GetClient() {
            // Transport security is used only when the URL starts with "https:". The check is
            // case-sensitive.
            BasicHttpBinding basicHttpBinding = this.url.StartsWith("https:") ? new BasicHttpBinding(BasicHttpSecurityMode.Transport) : new BasicHttpBinding();
            basicHttpBinding.MaxReceivedMessageSize = int.MaxValue;
            basicHttpBinding.MaxBufferPoolSize = int.MaxValue;
            basicHttpBinding.MaxReceivedMessageSize = int.MaxValue;
            // For example, a timeout of 5 and a requestTimeout of 30 give 40 seconds. That value
            // is used for open, send, receive and close, and as the per-call operation timeout.
            int timeout = Math.Max(this.settings.timeout, this.settings.requestTimeout) + 10;
            basicHttpBinding.CloseTimeout = TimeSpan.FromSeconds(timeout);
            basicHttpBinding.OpenTimeout = TimeSpan.FromSeconds(timeout);
            basicHttpBinding.SendTimeout = TimeSpan.FromSeconds(timeout);
            basicHttpBinding.ReceiveTimeout = TimeSpan.FromSeconds(timeout);
            EndpointAddress endpoint = new EndpointAddress(GetSoapUrl());
            return new RouteOptimizerServiceClient(basicHttpBinding, endpoint) {
                InnerChannel = {
                    OperationTimeout = TimeSpan.FromSeconds(timeout)
                }
            };
        }

        /// <summary>
        /// A URL ending "svc" becomes "svc/soap", one ending "svc/" becomes "svc/soap", and one
        /// already ending in "soap", in any letter case, is returned unchanged.
        /// </summary>
        private string GetSoapUrl() {
            if (url.ToLower().EndsWith("soap")) {
                return url;
            }
            if (url.EndsWith("/")) {
                return url + "soap";
            }
            return url + "/soap";
        }
    }
}
