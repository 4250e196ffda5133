namespace LordeVan.Utilities.RouteOptimizer
{
    /// <summary>
    /// Timeouts in seconds, service and grace times in minutes, and the time the service may take to
    /// solve in milliseconds, at the values RouteOptTools itself defaults to.
    /// </summary>
    public class RouteOptimizerSettings
    {
        public int timeout { get; set; }

        /// <summary>
        /// Only counts when it is longer than timeout.
        /// </summary>
        public int requestTimeout { get; set; } = 0;

        public int serviceTimeAtStop { get; set; } = 15;
        public int routeGraceTime { get; set; } = 5;
        public int maxMillis { get; set; } = 300000;
        public int pickupServiceTime { get; set; } = 15;
        public int deliveryServiceTime { get; set; } = 15;
        public int pickupGraceTime { get; set; } = 5;
        public int deliveryGraceTime { get; set; } = 5;
    }
}
