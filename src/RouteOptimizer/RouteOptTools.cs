using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using static LordeVan.Utilities.RouteOptimizer.RouteOptAdodbUtility;
using LordeVan.Utilities.RouteOptimizerService;

namespace LordeVan.Utilities.RouteOptimizer {
    /// <summary>Use this class to access the optimal route solution as a complete object</summary>
    [ComVisible(true)]
    [Guid("efe8d17c-c617-4bac-9ca3-955a03575e3c")]
    public static class RouteOptTools {
        #region constants

        /// <summary>
        /// Shared counter for stop and vehicle ids, so within one process no two requests built
        /// here get the same id. It is never reset, and the increment is not atomic, so concurrent
        /// callers could receive the same id.
        /// </summary>
        private static int _id = 0;
        private const int STANDARD_EARLY_COST_COEFFICIENT = 100;
        private const int STANDARD_LATE_COST_COEFFICIENT = 20;

        #endregion

        /// <summary>
        /// Builds one stop request. A location is attached only when both latitude and longitude
        /// are given; if either is null the stop carries no location.
        /// </summary>
        public static StopConfigurationRequest StopConfigHelper(
            string description = "",
            double? latitude = null,
            double? longitude = null,
            bool isStartOfRoute = false,
            bool isEndOfRoute = false,
            int serviceMinutesAtStop = 15,
            int graceTimeForStop = 5,
            DateTime? requestedArrivalTime = null,
            DateTime? requestedDepartureTime = null,
            int dropPenalty = 1000,
            int earlyGracePeriodCoefficient =
                STANDARD_EARLY_COST_COEFFICIENT,
            int lateGracePeriodCoefficient =
                STANDARD_LATE_COST_COEFFICIENT,
            int? dependsOnStop = null) {
            return new StopConfigurationRequest {
                id = _id++, //Unique identifier, VERY IMPORTANT
                location = latitude != null && longitude != null
                    ? new GeoLocation {
                        latitude = latitude.Value, longitude = longitude.Value
                    }
                    : null,
                isEndOfRoute = isEndOfRoute,
                isStartOfRoute = isStartOfRoute,
                description = description,
                serviceMinutesAtStop = serviceMinutesAtStop,
                graceTimeForStop = graceTimeForStop,
                requestedArrivalTime = requestedArrivalTime,
                requestedDepartureTime = requestedDepartureTime,

                //This value will default to 1000 (1 unit of capacity of 1000 units) to ensure all stops are considered in route
                dropPenalty = dropPenalty,

                //These two values have to do with the importance of delivering on time.
                earlyGracePeriodCoefficient = earlyGracePeriodCoefficient,
                lateGracePeriodCoefficient = lateGracePeriodCoefficient,
                dependentUponStop = dependsOnStop
            };
        }


        /// <summary>
        /// Routed stops pass a drop penalty of 0 rather than the default 1000, and no dependency.
        /// The decimal coordinates are converted to double.
        /// </summary>
        public static StopConfigurationRequest GetRoutedStop(string description, decimal? latitude, decimal? longitude,
            DateTime? from, DateTime? to, bool isEndOfRoute = false, bool isStartOfRoute = false, int serviceMinutesAtStop = 15,
            int routeGraceTime = 5, int earlyGracePeriodCoefficient = STANDARD_EARLY_COST_COEFFICIENT, int lateGracePeriodCoefficient = STANDARD_LATE_COST_COEFFICIENT) {
            return StopConfigHelper(description, (double?)latitude, (double?)longitude, isStartOfRoute, isEndOfRoute, serviceMinutesAtStop,
                routeGraceTime, from, to, 0, earlyGracePeriodCoefficient, lateGracePeriodCoefficient);
        }

        /// <summary>
        /// Returns zero, one or two stops, pickup first. A side whose latitude or longitude is null
        /// is skipped.
        /// </summary>
        public static List<StopConfigurationRequest> GetOnDemandStops(string pickupDescription,
            decimal? pickupLat, decimal? pickupLon, DateTime? pickupFrom, DateTime? pickupTo,
            string deliveryDescription, decimal? deliveryLat, decimal? deliveryLon, DateTime? deliveryFrom, DateTime? deliveryTo,
            int pickupServiceMinutes, int deliveryServiceMinutes, int pickupGraceTime, int deliveryGraceTime) {
            List<StopConfigurationRequest> retval = new List<StopConfigurationRequest>();
            /*  add Route stop optimizer objects (pickup and drop off) */
            StopConfigurationRequest pickup = null;
            StopConfigurationRequest dropOff = null;
            if (pickupLat != null && pickupLon != null) {
                pickup = StopConfigHelper(pickupDescription, (double?)pickupLat, (double?)pickupLon,
                    false, false, pickupServiceMinutes,
                    pickupGraceTime, pickupFrom, pickupTo, 0,
                    STANDARD_EARLY_COST_COEFFICIENT,
                    STANDARD_LATE_COST_COEFFICIENT);
            }

            if (deliveryLat != null && deliveryLon != null) {
                dropOff = StopConfigHelper(deliveryDescription, (double?)deliveryLat, (double?)deliveryLon,
                    false, false, deliveryServiceMinutes,
                    deliveryGraceTime, deliveryFrom, deliveryTo, 0,
                    STANDARD_EARLY_COST_COEFFICIENT,
                    STANDARD_LATE_COST_COEFFICIENT);
            }

            // delivery stop depends on pickup stop:
            if (pickup != null && dropOff != null) {
                // The drop-off is tied to the pickup's id. This only happens when both stops
                // exist, so a lone drop-off has no dependency.
                dropOff.dependentUponStop = pickup.id;
            }
            if (pickup != null) {
                retval.Add(pickup);
            }

            if (dropOff != null) {
                retval.Add(dropOff);
            }
            return retval;
        }

        /// <summary>
        /// A null solution means ERROR. Any unserviced stop means WARN. Otherwise the result is
        /// SUCCESS with a null message. NO_OPTIMIZATION is never returned here.
        /// </summary>
        public static Tuple<OptStatus, string> GetOptimizationStatus(RoutingSolutionResponse solution) {
            OptStatus status = OptStatus.SUCCESS;
            string msg = null;
            if (solution == null) {
                status = OptStatus.ERROR;
                msg = "Unable to optimize";
            } else {
                if (solution?.stopsNotServiced?.Length > 0) {
                    status = OptStatus.WARN;
                    msg = "Optimization could not include all stops";
                }
            }

            return Tuple.Create(status, msg);
        }

        public enum OptStatus { NO_OPTIMIZATION, SUCCESS, WARN, ERROR}

        /// <summary>
        /// Draws its id from the same counter as stops, so vehicle ids and stop ids never collide
        /// with each other.
        /// </summary>
        public static VehicleConfigurationRequest VehicleConfigHelper(int averageSpeed = 0, int currentSpeed = 0, string description = "", int loadCapacity = 10000) {
            return new VehicleConfigurationRequest {
                averageSpeed = averageSpeed,
                currentSpeed = currentSpeed,
                description = description,
                loadCapacity = loadCapacity,
                id = _id++
            };
        }

        /// <summary>
        /// A null fleet is replaced by a single default vehicle with capacity 10000, because the
        /// request always needs at least one vehicle. A null stops argument throws when it is
        /// converted to an array.
        /// </summary>
        public static RoutingSolutionRequest RoutingSolutionHelper(IEnumerable<StopConfigurationRequest> stops,
            IEnumerable<VehicleConfigurationRequest> fleet = null, int maxMillisecondsToSolve = 300000, int maxSolutionsToConsider = 10000,
            //There are three Solution Strategy Types:
            //CheapestInsertion = 0,    All new stops are inserted into the route at their cheapest point.
            //NearestNeighbor = 1,      The route is built from each stop's nearest neighbor.
            //Clustering = 2            The best location is found for each vehicle's route before filling out the route.
            int? solutionStrategyType = 0,
            int? distanceCalculationType = 0,
            int syradexId = 0) {
            var vehicles = fleet != null
                ? fleet.ToArray()
                : null;
            vehicles = vehicles ?? new[] {
                VehicleConfigHelper()
            };
            return new RoutingSolutionRequest {
                fleet = vehicles,
                route = stops.ToArray(),
                maxMillisecondsToSolve = maxMillisecondsToSolve,
                maxSolutionsToConsider = maxSolutionsToConsider,
                solutionStrategyType = solutionStrategyType,
                distanceCalculationType = distanceCalculationType,
                syradexId = syradexId
            };
        }

        /// <summary>
        /// Changes the flags on the stops passed in and returns the same list. This leaves at most
        /// one start stop and at most one end stop.
        /// </summary>
        public static List<StopConfigurationRequest> RemoveExtraStartAndEndStops(List<StopConfigurationRequest> stops) {
            List<StopConfigurationRequest> startStops =
                stops.Where(s => s.isStartOfRoute == true).ToList(); //only the start stops
            List<StopConfigurationRequest> endStops =
                stops.Where(s => s.isEndOfRoute == true).ToList(); //only the end stops

            // Only allow one stop to end the route.
            // Here we take the latest ending stop and make it the one that ends the route
            if (endStops.Count() > 1) {
                // Starts from the first end stop. A later stop replaces it only when IsAfter
                // holds, so ties keep the earlier entry.
                StopConfigurationRequest latestEndStop = endStops.First();
                foreach (StopConfigurationRequest stop in endStops) {
                    if (stop.IsAfter(latestEndStop)) {
                        latestEndStop = stop;
                    }
                    stop.isEndOfRoute = false; //Remove all isEndOfRoute flags
                }
                latestEndStop.isEndOfRoute = true; //Put it back on only the latest stop
            }

            // Only allow one stop to start the route
            // Here we take the earliest starting stop and make it the one that starts the route
            if (startStops.Count() > 1) {
                StopConfigurationRequest earliestStartStop = startStops.First();
                foreach (StopConfigurationRequest stop in startStops) {
                    if (earliestStartStop.IsAfter(stop)) {
                        earliestStartStop = stop;
                    }
                    stop.isStartOfRoute = false; //Remove all isStartOfRoute flags
                }
                earliestStartStop.isStartOfRoute = true; //Put it back on only the earliest stop
            }

            return stops;
        }

        /// <summary>
        /// Returns true if a has a later arrival time, or else (arrival times equal or missing) a
        /// later departure time, or else (both equal or missing) a description that sorts higher
        /// ordinally.
        /// </summary>
        private static bool IsAfter(this StopConfigurationRequest a, StopConfigurationRequest b) {
            if (a.requestedArrivalTime != null && b.requestedArrivalTime != null) {
                if (a.requestedArrivalTime.Value != b.requestedArrivalTime.Value) {
                    return a.requestedArrivalTime.Value > b.requestedArrivalTime.Value;
                }
            }

            if (a.requestedDepartureTime != null && b.requestedDepartureTime != null) {
                if (a.requestedDepartureTime.Value != b.requestedDepartureTime.Value) {
                    return a.requestedDepartureTime.Value > b.requestedDepartureTime.Value;
                }
            }

            if (String.CompareOrdinal(a.description, b.description) > 0) {
                return true;
            }

            return false;
        }
    }
}
