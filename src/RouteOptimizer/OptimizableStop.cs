using System;
using System.Linq;

namespace LordeVan.Utilities.RouteOptimizer
{
    public class OptimizableStop
    {
        public OptimizableStop()
        {

        }

        /// <summary>
        /// The unique identifier of the individual stop order.
        /// This id will map back to the adodb OrderID columns
        /// </summary>
        public decimal id { get; set; }
        public int driverId { get; set; }
        public int sequence { get; set; }
        /// <summary>
        /// D = Drop (delivery)
        /// P = Pickup (order)
        /// R = Ride request (arrival by) 
        /// </summary> 
        public string stopType { get; set; }
        public string address { get; set; }
        public double? lat { get; set; }
        public double? lon { get; set; }
        /// <summary>
        /// A time as text, separate from the typed eta, from and to fields.
        /// </summary>
        public string time { get; set; }
        /// <summary>
        /// Null when no estimated arrival time is set.
        /// </summary>
        public DateTime? eta { get; set; }
        public DateTime? from { get; set; }
        public DateTime? to { get; set; }
    }
}
