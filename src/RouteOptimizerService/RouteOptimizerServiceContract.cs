using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Threading.Tasks;

namespace LordeVan.Utilities.RouteOptimizerService {
    /// <summary>
    /// The optimization service's contract as RouteOptimizerServiceClient calls it. Each operation
    /// has a blocking and a Task form that share one SOAP action.
    /// </summary>
    [ServiceContract(ConfigurationName = "RouteOptimizerService.IRouteOptimizerService")]
    public interface IRouteOptimizerService {
        [OperationContract(Action = "http://tempuri.org/IRouteOptimizerService/OptimizeRoute", ReplyAction = "http://tempuri.org/IRouteOptimizerService/OptimizeRouteResponse")]
        [FaultContract(typeof(WebErrorContainer), Action = "http://tempuri.org/IRouteOptimizerService/OptimizeRouteWebErrorContainerFault")]
        RoutingSolutionResponse OptimizeRoute(RoutingSolutionRequest request);

        [OperationContract(Action = "http://tempuri.org/IRouteOptimizerService/OptimizeRoute", ReplyAction = "http://tempuri.org/IRouteOptimizerService/OptimizeRouteResponse")]
        [FaultContract(typeof(WebErrorContainer), Action = "http://tempuri.org/IRouteOptimizerService/OptimizeRouteWebErrorContainerFault")]
        Task<RoutingSolutionResponse> OptimizeRouteAsync(RoutingSolutionRequest request);

        [OperationContract(Action = "http://tempuri.org/IRouteOptimizerService/GenerateDateTime", ReplyAction = "http://tempuri.org/IRouteOptimizerService/GenerateDateTimeResponse")]
        DateTime GenerateDateTime(int year, int month, int day, int hour, int minutes, int seconds);

        [OperationContract(Action = "http://tempuri.org/IRouteOptimizerService/GenerateDateTime", ReplyAction = "http://tempuri.org/IRouteOptimizerService/GenerateDateTimeResponse")]
        Task<DateTime> GenerateDateTimeAsync(int year, int month, int day, int hour, int minutes, int seconds);

        [OperationContract(Action = "http://tempuri.org/IRouteOptimizerService/GetConfig", ReplyAction = "http://tempuri.org/IRouteOptimizerService/GetConfigResponse")]
        string GetConfig();

        [OperationContract(Action = "http://tempuri.org/IRouteOptimizerService/GetConfig", ReplyAction = "http://tempuri.org/IRouteOptimizerService/GetConfigResponse")]
        Task<string> GetConfigAsync();
    }

    /// <summary>
    /// One optimization problem: the stops to route and the vehicles that may serve them.
    /// </summary>
    [DataContract(Name = "RoutingSolutionRequest", Namespace = "http://schemas.datacontract.org/2004/07/RouteOptimizerService.Domain")]
    public class RoutingSolutionRequest {
        [DataMember]
        public VehicleConfigurationRequest[] fleet { get; set; }

        [DataMember]
        public StopConfigurationRequest[] route { get; set; }

        [DataMember]
        public int maxMillisecondsToSolve { get; set; }

        [DataMember]
        public int maxSolutionsToConsider { get; set; }

        [DataMember]
        public int? solutionStrategyType { get; set; }

        [DataMember]
        public int? distanceCalculationType { get; set; }

        [DataMember]
        public int syradexId { get; set; }
    }

    /// <summary>
    /// One route per vehicle used, and the stops that no route could serve.
    /// </summary>
    [DataContract(Name = "RoutingSolutionResponse", Namespace = "http://schemas.datacontract.org/2004/07/RouteOptimizerService.Domain")]
    public class RoutingSolutionResponse {
        [DataMember]
        public RoutingSolutionResponseConfiguration[] optimizedRoutes { get; set; }

        [DataMember]
        public stopConfigurationResponse[] stopsNotServiced { get; set; }
    }

    /// <summary>
    /// A stop to serve. The requested times bound its window; dependentUponStop is the id of a stop
    /// that must be served first.
    /// </summary>
    [DataContract(Name = "StopConfigurationRequest", Namespace = "http://schemas.datacontract.org/2004/07/RouteOptimizerService.Domain")]
    public class StopConfigurationRequest {
        [DataMember]
        public int id { get; set; }

        [DataMember]
        public GeoLocation location { get; set; }

        [DataMember]
        public bool isStartOfRoute { get; set; }

        [DataMember]
        public bool isEndOfRoute { get; set; }

        [DataMember]
        public string description { get; set; }

        [DataMember]
        public int serviceMinutesAtStop { get; set; }

        [DataMember]
        public int graceTimeForStop { get; set; }

        [DataMember]
        public DateTime? requestedArrivalTime { get; set; }

        [DataMember]
        public DateTime? requestedDepartureTime { get; set; }

        [DataMember]
        public int dropPenalty { get; set; }

        [DataMember]
        public int earlyGracePeriodCoefficient { get; set; }

        [DataMember]
        public int lateGracePeriodCoefficient { get; set; }

        [DataMember]
        public int? dependentUponStop { get; set; }
    }

    [DataContract(Name = "GeoLocation", Namespace = "http://schemas.datacontract.org/2004/07/RouteOptimizerService.Domain")]
    public class GeoLocation {
        [DataMember]
        public double latitude { get; set; }

        [DataMember]
        public double longitude { get; set; }
    }

    [DataContract(Name = "VehicleConfigurationRequest", Namespace = "http://schemas.datacontract.org/2004/07/RouteOptimizerService.Domain")]
    public class VehicleConfigurationRequest {
        [DataMember]
        public int id { get; set; }

        [DataMember]
        public int averageSpeed { get; set; }

        [DataMember]
        public int currentSpeed { get; set; }

        [DataMember]
        public string description { get; set; }

        [DataMember]
        public int loadCapacity { get; set; }
    }

    /// <summary>
    /// A stop as the solution serves it, under the description it was requested with.
    /// </summary>
    [DataContract(Name = "stopConfigurationResponse", Namespace = "http://schemas.datacontract.org/2004/07/RouteOptimizerService.Domain")]
    public class stopConfigurationResponse {
        [DataMember]
        public string description { get; set; }

        [DataMember]
        public DateTime? calculatedArrivalTime { get; set; }

        [DataMember]
        public DateTime? calculatedDepartureTime { get; set; }
    }

    /// <summary>
    /// The detail of the service's faults, which RouteOptimizerUtility reads back through its own copy
    /// of this data contract.
    /// </summary>
    [DataContract(Name = "WebErrorContainer", Namespace = "http://schemas.datacontract.org/2004/07/CoreServices.Exceptions")]
    public class WebErrorContainer {
        [DataMember]
        public int errorCode { get; set; }

        [DataMember]
        public string generalMsg { get; set; }

        [DataMember]
        public string detailedMsg { get; set; }
    }

    [DataContract(Name = "VehicleConfigurationResponse", Namespace = "http://schemas.datacontract.org/2004/07/RouteOptimizerService.Domain")]
    public class VehicleConfigurationResponse {
    }

    /// <summary>
    /// Named by RouteOptimizerUtility; none of its values is used here.
    /// </summary>
    [DataContract(Name = "Mode", Namespace = "http://schemas.datacontract.org/2004/07/RouteOptimizerService.Domain")]
    public enum Mode {
    }
}
