/*
 * Pairs a routingLocation with a decimal-keyed dictionary of OnDemandOrder values.
 */
using System.Collections.Generic;

namespace LordeVan.Utilities.RouteOptimizer {
    internal class RecordSetTranslation {
        public routingLocation driverPosition { get; set; }
        /// <summary>
        /// Starts as an empty dictionary, so orders can be added without a null check.
        /// </summary>
        public Dictionary<decimal, OnDemandOrder> orders { get; set; } = new Dictionary<decimal, OnDemandOrder>();

    }

}
