/*
 * Holds one optimization result: the solution recordset, a status and a message, set either from a
 * status/message pair or from a message alone.
 */
using System;

namespace LordeVan.Utilities.RouteOptimizer
{
    public class OptimizationSolution
    {
        public ADODB.Recordset solution;
        public RouteOptTools.OptStatus status;
        public string message;
        public OptimizationSolution(ADODB.Recordset solution, Tuple<RouteOptTools.OptStatus, string> status)
        {
            this.solution = solution;
            this.status = status.Item1;
            this.message = status.Item2;
        }
        /// <summary>
        /// Status is not assigned here, so it keeps the enum's default value.
        /// </summary>
        public OptimizationSolution(ADODB.Recordset solution, string message)
        {
            this.solution = solution;            
            this.message = message;
        }
    }
}
