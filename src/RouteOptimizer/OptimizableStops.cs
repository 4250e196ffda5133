/*
 * A list of stops that also carries an optimization result. optimizationStatus starts at
 * NO_OPTIMIZATION, the enum's zero value, and optimizationMessage starts as null.
 */
using System.Collections.Generic;

namespace LordeVan.Utilities.RouteOptimizer
{
    public class OptimizableStops : System.Collections.Generic.List<OptimizableStop>
    {
        public OptimizableStops() : base()
        {
        }

        public RouteOptTools.OptStatus optimizationStatus { get; set; }
        public string optimizationMessage { get; set; }

        /// <summary>
        /// Copies the given stops into the new list.
        /// </summary>
        public OptimizableStops(IEnumerable<OptimizableStop> optimizableStops) : base(optimizableStops)
        {
        }
    }
}
