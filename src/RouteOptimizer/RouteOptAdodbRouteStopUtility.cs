/*
 * Converts ADO record sets to and from plain dictionaries and route-solution data.
 * ConvertRecordSetToIEnumerable turns each row into a dictionary keyed by lowercase field name.
 * GetEmptySolutionRecordSet builds an in-memory record set with the solution columns.
 * ConvertSolutionToRecordSet fills that record set from the first optimized route, then appends
 * every stop it did not visit.
 */
using ADODB;
using LordeVan.Utilities.RouteOptimizerService;
using log4net;
using Microsoft.CSharp.RuntimeBinder;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace LordeVan.Utilities.RouteOptimizer
{
    internal static class RouteOptAdodbRouteStopUtility
    {
	    private static ILog _log { get; } = LogManager.GetLogger(typeof(RouteOptAdodbRouteStopUtility));

        /// <summary>
        /// Lazy iterator: it reads and moves the record set's own cursor as the caller enumerates,
        /// so each new enumeration starts again at MoveFirst.
        /// </summary>
        internal static IEnumerable<Dictionary<string, string>> ConvertRecordSetToIEnumerable(Recordset rs)
        {
            // A record set with no rows has both EOF and BOF set, so nothing is yielded.
            if (rs.EOF && rs.BOF) yield break;
            rs.MoveFirst();
            do
            {
                Dictionary<string, string> row = new Dictionary<string, string>();
                for (int index = 0; index < rs.Fields.Count; ++index)
                    row.Add(rs.Fields[index].Name.ToLower(), rs.Fields[index].Value.ToString());
                yield return row;
                rs.MoveNext();
            }
            while (!rs.EOF && !rs.BOF);
        }

        /// <summary>
        /// The record set is built and opened with no source or connection, so rows added to it
        /// stay in memory; lat and lon are defined but never filled by ConvertSolutionToRecordSet.
        /// </summary>
        internal static Recordset GetEmptySolutionRecordSet()
        {
            var rs = new Recordset();
            rs.Fields.Append("PKID", DataTypeEnum.adInteger, 0, FieldAttributeEnum.adFldUnspecified);
            rs.Fields.Append("Sequence", DataTypeEnum.adInteger, 0, FieldAttributeEnum.adFldUnspecified);
            rs.Fields.Append("StopType", DataTypeEnum.adVarChar, 50, FieldAttributeEnum.adFldUnspecified);
            rs.Fields.Append("Address", DataTypeEnum.adVarChar, -1, FieldAttributeEnum.adFldUnspecified);
            rs.Fields.Append("lat", DataTypeEnum.adDouble, 0, FieldAttributeEnum.adFldUnspecified);
            rs.Fields.Append("lon", DataTypeEnum.adDouble, 0, FieldAttributeEnum.adFldUnspecified);
            rs.Fields.Append("ETA", DataTypeEnum.adDate, 0, FieldAttributeEnum.adFldUnspecified);
            rs.Fields.Append("time", DataTypeEnum.adVarChar, -1, FieldAttributeEnum.adFldUnspecified);
            rs.Open(Type.Missing, Type.Missing, CursorTypeEnum.adOpenUnspecified, LockTypeEnum.adLockUnspecified, -1);
            return rs;
        }

        internal static Recordset ConvertSolutionToRecordSet(RoutingSolutionResponse solution, Dictionary<string, Dictionary<string, string>> properties)
        {
            // Only the first optimized route is read. A null solution, a missing or empty
            // optimizedRoutes array or a null route gives an empty record set.
            stopConfigurationResponse[] route = solution?.optimizedRoutes?.FirstOrDefault()?.route;
            Recordset solutionRecordSet = RouteOptAdodbRouteStopUtility.GetEmptySolutionRecordSet();
            if (route == null)
                return solutionRecordSet;
            try
            {
                // Adds one row per call, taking StopType, Address and time from the properties
                // entry for pkid and ETA from the argument.
                Action<string, int, DateTime?> addRecord = (pkid, sequence, eta) =>
                {
                    // Each stop's description must be a key in properties, or the indexer throws
                    // and the catch logs and rethrows it.
                    Dictionary<string, string> property = properties[pkid];
                    solutionRecordSet.AddNew(Type.Missing, Type.Missing);
                    solutionRecordSet.Fields["pkid"].Value = pkid;
                    solutionRecordSet.Fields["StopType"].Value = property["stoptype"];
                    solutionRecordSet.Fields["sequence"].Value = sequence;
                    solutionRecordSet.Fields["Address"].Value = property["address"];
                    solutionRecordSet.Fields["ETA"].Value = eta;
                    solutionRecordSet.Fields["time"].Value = property["time"];
                    solutionRecordSet.Update(Type.Missing, Type.Missing);
                };
                for (int index = 0; index < route.Length; ++index)
                {
                    stopConfigurationResponse configurationResponse = route[index];
                    addRecord(configurationResponse.description, index, configurationResponse.calculatedArrivalTime);
                }
                // With properties keys A, B and C and route stops A and B, C is added after them
                // with sequence 9999 and a null ETA.
                IEnumerable<string> stopsServiced = route.Select(d => d.description);
                foreach (string pkid in properties.Keys.Where(pkid => !stopsServiced.Contains(pkid)))
                    addRecord(pkid, 9999, null);
            }
            catch (Exception ex) 
            {
                Trace.TraceError("Error thrown while manually optimizing a route:", ex);
				_log.Error("ERROR" + RouteOptAdodbUtility.additionalInfo, ex);
                // Rethrows the same exception after logging it, so the caller still sees the
                // failure.
                throw;
           }
            return solutionRecordSet;
        }
    }
}
