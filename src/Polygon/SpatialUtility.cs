using log4net;
using System;
using System.Text.RegularExpressions;
using System.Xml;

namespace LordeVan.Utilities.Polygon {
    public class SpatialUtility  {
        private static readonly ILog _log = LogManager.GetLogger(typeof(SpatialUtility));
        private static ILog Log { get { return _log; } }

        /// <summary>The kml parser. Requires there to be at least one polygon, else an exception is thrown.</summary>
        /// <param name="KmlString">The full string contents of the kml file.</param>
        /// <returns>A 2-d array of string, where the first dimension is the polygon, and second dimension is name or coordinate string.</returns>
        public string[,] ParseKml(string KmlString) {
            try {
                XmlDocument doc = new XmlDocument();
                // Setting the resolver to null stops external entities and DTDs from being fetched
                // while the document loads.
                doc.XmlResolver = null;
                doc.LoadXml(KmlString);
                XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
                // Detects which of the two KML namespaces is in use. If neither is found, no "x"
                // prefix is registered and the XPath queries below throw.
                if (KmlString.Contains("http://earth.google.com/kml/2.2")) {
                    nsmgr.AddNamespace("x", "http://earth.google.com/kml/2.2");
                } else if (KmlString.Contains("http://www.opengis.net/kml/2.2")) {
                    nsmgr.AddNamespace("x", "http://www.opengis.net/kml/2.2");
                }
                XmlNodeList placemarks = doc.SelectNodes("/x:kml/x:Document/x:Placemark", nsmgr);
                // Every placemark must have an outer-boundary coordinates node. Otherwise the
                // counts differ and the file is rejected with error 5.
                if (placemarks.Count == 0 ||
                    doc.SelectNodes("/x:kml/x:Document/x:Placemark/x:Polygon/x:outerBoundaryIs/x:LinearRing/x:coordinates", nsmgr).Count != placemarks.Count) {
                    Log.Error("No Polygon Coordinates found in KML file"); 
                    var exception = new Exception("No Polygon Coordinates found in the KML file.");
                    exception.Data["errorNum"] = 5;
                    throw exception;
                }
                string[,] returnval = new string[placemarks.Count, 2];
                for (int i = 0; i < placemarks.Count; i++) {
                    // A placemark with no name element or an empty name gets an empty name.
                    returnval[i, 0] = placemarks[i].SelectSingleNode("x:name", nsmgr)?.FirstChild?.Value ?? string.Empty;
                    returnval[i, 1] = placemarks[i].SelectSingleNode("x:Polygon/x:outerBoundaryIs/x:LinearRing/x:coordinates", nsmgr).FirstChild.Value;

                    // Drops each tuple's altitude, if it has one, marking each tuple end with "!".
                    // The result is "lon lat" pairs separated by commas. For example,
                    // "1.5,2.5,0 3,4,100" becomes "1.5 2.5,3 4".
                    Regex regex = new Regex(@"([^,\s]+,[^,\s]+)(,[^,\s]*)?");
                    returnval[i, 1] = regex.Replace(returnval[i, 1], "$1!");
                    returnval[i, 1] = returnval[i, 1].Replace("\n", "").Replace("\t", "");
                    returnval[i, 1] = returnval[i, 1].Replace(" ", "");
                    returnval[i, 1] = returnval[i, 1].Replace(",", " ");
                    returnval[i, 1] = returnval[i, 1].Replace('!', ',');
                    returnval[i, 1] = returnval[i, 1].Trim();
                    returnval[i, 1] = returnval[i, 1].TrimEnd(',');
                }
                return returnval;
            } catch (Exception e) {
                string prefix = "Error Parsing KML: ";
                Log.Error(KmlString + "Error Parsing KML: ", e);
                // If error 5 was raised, it is added as a prefix, giving "5:Error Parsing KML:
                // ...".
                if (e.Data != null && e.Data["errorNum"] != null) { prefix = e.Data["errorNum"] + ":" + prefix; }
                throw new Exception(prefix + e.Message,e);
            }
        }

        /// <summary>The kml parser. Requires there to be at least one polygon, else an exception is thrown.</summary>
        /// <param name="KmlString">The full string contents of the kml file.</param>
        /// <returns>A 2-d array of string, where the first dimension is the polygon, and second dimension is name or coordinate string.</returns>
        public string[,] ParseKmlVB6(string KmlString) {
            return ParseKml(KmlString);
        }
    }
}
