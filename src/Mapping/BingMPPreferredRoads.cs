/*
 * Holds a preferred-roads flag and five road weights, and fills them from the machine-wide
 * registry as soon as an instance is built. The constructor calls the loader. The loader reads six
 * text values and parses the flag. Only when the flag is true does it parse each weight and pass
 * it through the property setters. Every weight setter uses the same range check, so values from
 * the registry and values set later by callers follow the same rule.
 */
using System;

namespace LordeVan.Utilities.Mapping
{
    #region "Structures" 
    public class BingMPPreferredRoads
    {
        //Holds preferred road settings for MapPoint maps via the Bing services

        #region "Private Variables" 
        private bool blnUsePreferredRoads;
        /// <summary>
        /// Weights start at 0 and stay there unless the registry flag is true or a caller sets
        /// them.
        /// </summary>
        private double dblFerries;
        private double dblHighways;
        private double dblMajorRoads;
        private double dblMinorRoads;
        private double dblTollRoads;
        #endregion

        public BingMPPreferredRoads()
        {
            //Constructor
            LoadPreferredRoadsFromReg();
        }

        /// <summary>
        /// Setting this flag does not change the weights; only the loader links the two, by
        /// skipping the weights when the flag is false.
        /// </summary>
        public bool UsePreferredRoads
        {
            get
            {
                return blnUsePreferredRoads;
            }
            set
            {
                blnUsePreferredRoads = value;
            }
        }

        public double Ferries
        {
            get
            {
                return dblFerries;
            }
            set
            {
                // Out-of-range input does not throw; it is quietly replaced by 0.5 in the range
                // check below.
                dblFerries = GetValidValue(value);
            }
        }

        public double Highways
        {
            get
            {
                return dblHighways;
            }
            set
            {
                dblHighways = GetValidValue(value);
            }
        }

        public double MajorRoads
        {
            get
            {
                return dblMajorRoads;
            }
            set
            {
                dblMajorRoads = GetValidValue(value);
            }
        }

        public double MinorRoads
        {
            get
            {
                return dblMinorRoads;
            }
            set
            {
                dblMinorRoads = GetValidValue(value);
            }
        }

        public double TollRoads
        {
            get
            {
                return dblTollRoads;
            }
            set
            {
                dblTollRoads = GetValidValue(value);
            }
        }

        /// <summary>
        /// Replaces anything below 0 or above 1 with 0.5 and keeps the bounds themselves, so 1.5
        /// and -0.2 both become 0.5 while 0 and 1 are kept.
        /// </summary>
        private double GetValidValue(double dblValue)
        {
            //Private method
            //Check if we have a valid value to work with

            if (dblValue < 0 | dblValue > 1)
            {
                dblValue = 0.5d;
            }

            return dblValue;
        }

        /// <summary>
        /// Public, so it can be called again to reread the registry; a later call that finds the
        /// flag false or missing leaves the current weights as they were.
        /// </summary>
        public void LoadPreferredRoadsFromReg()
        {
            //Load preferred road setings from the registry

            string REGISTRY_ROOT_PATH = "SOFTWARE\\Connexion Technology";
            string strSettingValue = null;
            string strFerries = null;
            string strHighways = null;
            string strMajorRoads = null;
            string strMinorRoads = null;
            string strTollRoads = null;

            // The key is opened read-only; when it is absent every value stays null.
            using (Microsoft.Win32.RegistryKey objRegSubKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(REGISTRY_ROOT_PATH))
            {
                // A missing key is not an error: every string stays null, and the flag ends up
                // false below.
                if (objRegSubKey != null)
                {
                    // Each value is cast to string, so a value not stored as text throws.
                    try
                    {
                        strSettingValue = (string)objRegSubKey.GetValue("BingMPUsePreferredRoads");
                        strFerries = (string)objRegSubKey.GetValue("BingMPFerries");
                        strHighways = (string)objRegSubKey.GetValue("BingMPHighways");
                        strMajorRoads = (string)objRegSubKey.GetValue("BingMPMajorRoads");
                        strMinorRoads = (string)objRegSubKey.GetValue("BingMPMinorRoads");
                        strTollRoads = (string)objRegSubKey.GetValue("BingMPTollRoads");
                    }
                    catch (Exception ex)
                    {
                        // Wraps the failure so callers see one exception type, with the registry
                        // error kept as the inner exception.
                        throw new Exception("Error reading preferred roads settings from the registry: " + ex.Message, ex);
                    }
                    finally
                    {
                        objRegSubKey.Close();
                    }
                }
            }

            // A missing or empty flag turns preferred roads off without reading any weight.
            if (!string.IsNullOrEmpty(strSettingValue))
            {
                bool blnResult = false;
                // bool.TryParse accepts only true or false text, in any letter case, so a stored
                // "1" or "yes" fails and turns preferred roads off.
                if (bool.TryParse(strSettingValue, out blnResult))
                {
                    blnUsePreferredRoads = blnResult;
                }
                else
                {
                    UsePreferredRoads = false;
                }

                if (UsePreferredRoads == true)
                {
                    double dblResult = default(double);

                    // A missing weight fails to parse and becomes 0.5, and a parsed value outside
                    // 0 to 1, such as 2, also becomes 0.5 in the setter. Parsing uses the current
                    // culture, so the decimal separator depends on the machine's settings.
                    if (double.TryParse(strFerries, out dblResult))
                    {
                        Ferries = dblResult;
                    }
                    else
                    {
                        Ferries = 0.5d;
                    }

                    if (double.TryParse(strHighways, out dblResult))
                    {
                        Highways = dblResult;
                    }
                    else
                    {
                        Highways = 0.5d;
                    }

                    if (double.TryParse(strMajorRoads, out dblResult))
                    {
                        MajorRoads = dblResult;
                    }
                    else
                    {
                        MajorRoads = 0.5d;
                    }

                    if (double.TryParse(strMinorRoads, out dblResult))
                    {
                        MinorRoads = dblResult;
                    }
                    else
                    {
                        MinorRoads = 0.5d;
                    }

                    if (double.TryParse(strTollRoads, out dblResult))
                    {
                        TollRoads = dblResult;
                    }
                    else
                    {
                        TollRoads = 0.5d;
                    }
                }
            }
            else
            {
                UsePreferredRoads = false;
            }
        }
    }
    #endregion
}
