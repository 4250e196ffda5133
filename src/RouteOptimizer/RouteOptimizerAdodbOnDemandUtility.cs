/*
 * Converts between ADODB recordsets and route-optimizer data. ConvertRecordSetToDictionary reads
 * an input recordset row by row into a RecordSetTranslation, putting the driver's start row in
 * driverPosition and merging pickup and delivery rows into one order per PKID.
 * ConvertSolutionToRecordSet later takes that same translation and the optimizer's response, and
 * writes one output row per stop of the first route. It finds each stop's location by looking it
 * up in the translation, then appends rows for order legs the route left out. The remaining
 * methods build empty, connectionless recordsets with fixed column layouts; the shared base layout
 * is left unopened so that columns can be added to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LordeVan.Utilities.RouteOptimizer
{
    /// <summary>
    /// Holds the pickup and delivery locations of one order; the one-letter constants are the row
    /// type codes in recordsets and the first character of optimizer stop descriptions.
    /// </summary>
    class OnDemandOrder
    {
        public const string PICKUP = "P";
        public const string DELIVERY = "D";
        public const string START = "S";
        /// <summary>
        /// Both legs start as empty locations, so an order read from only one row still has a
        /// non-null other leg whose address is null.
        /// </summary>
        public OnDemandOrder()
        {
            origin = new routingLocation();
            dest = new routingLocation();
        }
        public routingLocation origin { get; set; }
        public routingLocation dest { get; set; }
    }
    /// <summary>
    /// One location read from an input row; from and to are parsed from text and stay null when it
    /// does not parse, while time keeps the raw field value.
    /// </summary>
    class routingLocation
    {
        public decimal? lat { get; set; }
        public decimal? lon { get; set; }
        public DateTime? from { get; set; }
        public DateTime? to { get; set; }
        public string time { get; set; }
        public string address { get; set; }
    }
    static class RouteOptAdodbOnDemandUtility
    {
        internal static RecordSetTranslation ConvertRecordSetToDictionary(ADODB.Recordset rs)
        {
            // Uses TryParse, so an unparsable time window becomes null instead of throwing.
            Func<string, DateTime?> parseDate = (s) =>
            {
                if (DateTime.TryParse(s, out DateTime o))
                    return o;
                else
                    return null;
            };
            var retval = new RecordSetTranslation();
            rs.MoveFirst();
            // The current row is processed before EOF is checked, so the recordset must hold at
            // least one row.
            do
            {
                // PKID is read as a decimal, matching the adDecimal key column used by these
                // layouts; lat and lon are read as double and then converted.
                decimal PKID = (decimal)rs.Fields["pkid"].Value;
                string type = (string)rs.Fields["type"].Value;
                var leg = new routingLocation()
                {
                    lat = Convert.ToDecimal((double)rs.Fields["lat"].Value),
                    lon = Convert.ToDecimal((double)rs.Fields["lon"].Value),
                    from = parseDate(rs.Fields["from"].Value),
                    to = parseDate(rs.Fields["to"].Value),
                    time = rs.Fields["time"].Value,
                    address = rs.Fields["address"].Value
                };
                // Only one driver position is kept; if there are several start rows, the last one
                // read wins.
                if (type == OnDemandOrder.START)
                {
                    retval.driverPosition = leg;
                }
                else
                {
                    // Rows sharing a PKID merge into one order; any type other than the pickup
                    // code is stored as the destination.
                    DataCollectionsUtility.AddDefaultIfKeyIsMissing(retval.orders, PKID);
                    if (type == OnDemandOrder.PICKUP)
                        retval.orders[PKID].origin = leg;
                    else
                        retval.orders[PKID].dest = leg;
                }
                rs.MoveNext();
            } while (!rs.EOF && !rs.BOF);
            return retval;
        }
        /// <summary>
        /// Columns are appended before Open because a recordset without a connection has a fixed
        /// layout once opened; the result is an empty recordset ready for AddNew.
        /// </summary>
        internal static ADODB.Recordset GetEmptySolutionRecordSet()
        {
            var rs = new ADODB.Recordset();
            rs.Fields.Append("PKID", ADODB.DataTypeEnum.adDecimal);
            rs.Fields["PKID"].NumericScale = 2;
            rs.Fields.Append("Type", ADODB.DataTypeEnum.adVarChar, 5);
            rs.Fields.Append("Sequence", ADODB.DataTypeEnum.adInteger);
            rs.Fields.Append("Address", ADODB.DataTypeEnum.adVarChar, -1);
            rs.Fields.Append("lat", ADODB.DataTypeEnum.adDouble);
            rs.Fields.Append("lon", ADODB.DataTypeEnum.adDouble);
            rs.Fields.Append("ETA", ADODB.DataTypeEnum.adDate);
            rs.Fields.Append("time", ADODB.DataTypeEnum.adVarChar, -1);
            rs.Open();
            return rs;
        }
        /// <summary>
        /// Same layout as the solution set, plus DriverID and the from/to time-window text columns.
        /// </summary>
        internal static ADODB.Recordset GetEmptyInputRecordSet()
        {
            var rs = new ADODB.Recordset();
            rs.Fields.Append("PKID", ADODB.DataTypeEnum.adDecimal);
            rs.Fields["PKID"].NumericScale = 2;
            rs.Fields.Append("Type", ADODB.DataTypeEnum.adVarChar, 5);
            rs.Fields.Append("Sequence", ADODB.DataTypeEnum.adInteger);
            rs.Fields.Append("Address", ADODB.DataTypeEnum.adVarChar, -1);
            rs.Fields.Append("lat", ADODB.DataTypeEnum.adDouble);
            rs.Fields.Append("lon", ADODB.DataTypeEnum.adDouble);
            rs.Fields.Append("ETA", ADODB.DataTypeEnum.adDate);
            rs.Fields.Append("time", ADODB.DataTypeEnum.adVarChar, -1);
            rs.Fields.Append("DriverID", ADODB.DataTypeEnum.adInteger);
            rs.Fields.Append("from", ADODB.DataTypeEnum.adVarChar, 100);
            rs.Fields.Append("to", ADODB.DataTypeEnum.adVarChar, 100);
            rs.Open();
            return rs;
        }
        /// <summary>
        /// Adds StopType and RouteID to the base layout and then opens it.
        /// </summary>
        internal static ADODB.Recordset GetEmptyRouteOptimizationRecordSet()
        {
            var rs = GetEmptyBaseRecordSet();
            rs.Fields.Append("StopType", ADODB.DataTypeEnum.adVarChar, 50);
            rs.Fields.Append("RouteID", ADODB.DataTypeEnum.adVarChar, 100);
            rs.Open();
            return rs;
        }
        /// <summary>
        /// Adds Type and DriverID to the base layout and then opens it.
        /// </summary>
        internal static ADODB.Recordset GetEmptyOrdersOptimizationRecordSet()
        {
            var rs = GetEmptyBaseRecordSet();
            rs.Fields.Append("Type", ADODB.DataTypeEnum.adVarChar, 5);
            rs.Fields.Append("DriverID", ADODB.DataTypeEnum.adInteger);
            rs.Open();
            return rs;
        }
        /// <summary>
        /// Left unopened so the two methods above can add columns; any other caller must call Open
        /// itself.
        /// </summary>
        internal static ADODB.Recordset GetEmptyBaseRecordSet()
        {
            var retval = new ADODB.Recordset();
            retval.Fields.Append("PKID", ADODB.DataTypeEnum.adDecimal);
            retval.Fields["PKID"].NumericScale = 2;
            retval.Fields.Append("Sequence", ADODB.DataTypeEnum.adInteger);
            retval.Fields.Append("Address", ADODB.DataTypeEnum.adVarChar, -1);
            retval.Fields.Append("lat", ADODB.DataTypeEnum.adDouble);
            retval.Fields.Append("lon", ADODB.DataTypeEnum.adDouble);
            retval.Fields.Append("time", ADODB.DataTypeEnum.adVarChar, -1);
            retval.Fields.Append("from", ADODB.DataTypeEnum.adVarChar, 100);
            retval.Fields.Append("to", ADODB.DataTypeEnum.adVarChar, 100);
            return retval;
        }
        internal static ADODB.Recordset ConvertSolutionToRecordSet(RouteOptimizerService.RoutingSolutionResponse solution, RecordSetTranslation translation)
        {
            IList<RouteOptimizerService.stopConfigurationResponse> stops;
            // Only the first optimized route is read; a null response, no routes or a null route
            // gives an empty result at the return below, and in that case no unserviced orders are
            // listed.
            if (solution?.optimizedRoutes?.Length > 0 && solution.optimizedRoutes[0]?.route!=null)
                stops = solution.optimizedRoutes[0].route;
            else
                stops = new RouteOptimizerService.stopConfigurationResponse[0];
            var orders = translation.orders;
            var driver = translation.driverPosition;
            var rs = GetEmptySolutionRecordSet();
            if (stops.Count == 0)
                return rs;
            // Appends and commits one row; for a start stop, PKID receives the number parsed from
            // its description.
            Action<routingLocation, string, int, DateTime?, decimal> addRow = (leg, type, sequence, eta, orderId) =>
                 {
                     rs.AddNew();
                     rs.Fields["PKID"].Value = orderId;
                     rs.Fields["Type"].Value = type;
                     rs.Fields["address"].Value = leg.address;
                     rs.Fields["time"].Value = leg.time;
                     rs.Fields["ETA"].Value = eta;
                     rs.Fields["lat"].Value = leg.lat;
                     rs.Fields["lon"].Value = leg.lon;
                     rs.Fields["Sequence"].Value = sequence;
                     rs.Update();
                 };
            // Maps a stop's type code and PKID back to the translated location; an unknown code or
            // a location without an address gives null, and that stop then produces no row.
            Func<string, decimal, routingLocation> getLeg = (type, orderId) =>
            {
                routingLocation retval = null;
                switch (type)
                {
                    case OnDemandOrder.PICKUP:
                        retval = orders[orderId].origin;
                        break;
                    case OnDemandOrder.DELIVERY:
                        retval = orders[orderId].dest;
                        break;
                    case OnDemandOrder.START:
                        retval = driver;
                        break;
                }
                if (retval?.address == null)
                    return null;
                return retval;

            };
            // Example: "P12" gives pickup type and order 12, and "-5" becomes the start type with
            // id 5; everything after the first character must parse as a decimal.
            Action<int, string, DateTime?> CreateLineFromStop = (sequence, description, eta) =>
            {
                string type = description.Substring(0, 1);
                type = type == "-" ? OnDemandOrder.START : type;
                decimal orderId = decimal.Parse(description.Substring(1));
                var leg = getLeg(type, orderId);
                if (leg != null)
                    addRow(leg, type, sequence, eta, orderId);
            };
            for (int ii = 0; ii < stops.Count; ii++)
            {
                var stop = stops[ii];
                // The last stop uses its arrival time as ETA and every other stop uses its
                // departure time; sequence is the stop's zero-based position in the route.
                var eta = ii + 1 == stops.Count ? stop.calculatedArrivalTime : stop.calculatedDepartureTime;
                CreateLineFromStop(ii, stop.description, eta);
            }
            // Matching uses the exact description string, so "P" plus the key must be written the
            // same way the optimizer wrote it; a decimal key of 12.00 gives "P12.00", not "P12".
            var stopsServiced = stops.Select(o => o.description);
            foreach (var s in translation.orders.SelectMany((kv) =>
                {
                    return new string[] { OnDemandOrder.PICKUP + kv.Key.ToString(), OnDemandOrder.DELIVERY + kv.Key.ToString() };
                }).Where(s => !stopsServiced.Contains(s)))
                CreateLineFromStop(9999, s, null);
            return rs;
        }
    }
}
