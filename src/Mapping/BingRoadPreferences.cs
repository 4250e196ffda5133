/*
 * Builds a query-string fragment of route options to avoid, from four flags stored in the
 * machine-wide registry. One static method opens the key and reads each flag as text. It keeps the
 * flags whose trimmed value is exactly "1" and joins their option names with commas in a fixed
 * order. Nothing is cached, so each call reads the registry again.
 */
using System;
using System.Collections.Generic;

namespace LordeVan.Utilities.Mapping
{
    public class BingRoadPreferences
    {
        /// <summary>
        /// These four option names go into the fragment; the KEY_ constants below are the registry
        /// value names read for them.
        /// </summary>
        private const string AVOID_HIGHWAYS = "highways";
        private const string AVOID_TOLLS = "tolls";
        private const string MINIMIZE_HIGHWAYS = "minimizeHighways";
        private const string MINIMIZE_TOLLS = "minimizeTolls";

        private const string KEY_AVOID_HIGHWAYS = "BingAvoidHighways";
        private const string KEY_AVOID_TOLLS = "BingAvoidTolls";
        private const string KEY_MINIMIZE_HIGHWAYS = "BingMinimizeHighways";
        private const string KEY_MINIMIZE_TOLLS = "BingMinimizeTolls";

        /// <summary>
        /// Returns "" when no flag is set or the key cannot be opened. Otherwise it returns a
        /// fragment starting with "&amp;" that can be appended to an existing query string. A flag
        /// that is not stored as text throws.
        /// </summary>
        public static string GetAvoidSettingsFromRegistry()
        {

            string REGISTRY_ROOT_PATH = "SOFTWARE\\Connexion Technology";

            string strAvoidHighways = null;
            string strAvoidTolls = null;
            string strMinimizeHighways = null;
            string strMinimizeTolls = null;

            List<string> lstValues = new List<string>();
            string strAvoidValues = "";

            using (Microsoft.Win32.RegistryKey objRegSubKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(REGISTRY_ROOT_PATH))
            {
                if (objRegSubKey != null)
                {
                    try
                    {
                        // Each cast to string throws for a value not stored as text, and the catch
                        // below wraps that error.
                        strAvoidHighways = (string)objRegSubKey.GetValue(KEY_AVOID_HIGHWAYS);
                        strAvoidTolls = (string)objRegSubKey.GetValue(KEY_AVOID_TOLLS);
                        strMinimizeHighways = (string)objRegSubKey.GetValue(KEY_MINIMIZE_HIGHWAYS);
                        strMinimizeTolls = (string)objRegSubKey.GetValue(KEY_MINIMIZE_TOLLS);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("Error reading preferred roads settings from the registry: " + ex.Message, ex);
                    }
                    finally
                    {
                        objRegSubKey.Close();
                    }

                    // Only "1", with surrounding whitespace allowed, turns an option on; "0",
                    // "true" or an empty or missing value leave it off.
                    if (!string.IsNullOrEmpty(strAvoidHighways) && strAvoidHighways.Trim() == "1")
                    {
                        lstValues.Add(AVOID_HIGHWAYS);
                    }

                    if (!string.IsNullOrEmpty(strAvoidTolls) && strAvoidTolls.Trim() == "1")
                    {
                        lstValues.Add(AVOID_TOLLS);
                    }

                    if (!string.IsNullOrEmpty(strMinimizeHighways) && strMinimizeHighways.Trim() == "1")
                    {
                        lstValues.Add(MINIMIZE_HIGHWAYS);
                    }

                    if (!string.IsNullOrEmpty(strMinimizeTolls) && strMinimizeTolls.Trim() == "1")
                    {
                        lstValues.Add(MINIMIZE_TOLLS);
                    }

                    // Order follows the checks above, so with avoid-tolls and minimize-highways
                    // set the result is "&avoid=tolls,minimizeHighways".
                    if (lstValues.Count > 0)
                    {
                        string strValues = null;

                        foreach (string s in lstValues)
                        {
                            // strValues starts as null, which concatenation treats as empty, so
                            // the first pass gives "highways," with no leading separator.
                            strValues = strValues + s + ",";
                        }

                        //Remove the last comma
                        strValues = strValues.Remove(strValues.Length - 1);

                        // The fragment starts with an ampersand, so it is meant to follow a query
                        // string that already holds a parameter.
                        strAvoidValues = "&avoid=" + strValues;
                    }
                }
            }

            return strAvoidValues;
        }
    }
}
