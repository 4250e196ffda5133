using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using System.Text;

namespace LordeVan.Utilities
{
    public static class RandomizerUtility
    {
        // Static random instance
        private static Random random = new Random();

        // Default Date information
        private static int DEFAULT_YEAR = 1970;
        private static int DEFAULT_MONTH = 1;
        private static int DEFAULT_DAY = 1;

        // Random String Char definitions
        private static string ALPHA_NUMERIC_CHARS = "AaBbCcDdEeFfGgHhIiJjKkLlMmNnOoPpQqRrSsTtUuVvWwXxYyZz0123456789";
        private static string HEX_CHARS = "0123456789ABCDEF";
        private static string DECIMAL_CHARS = "0123456789";

        /// <summary>
        /// Enumeration use to define the type of multi-string to generate
        /// </summary>
        public enum MULTI_STRING_TYPE
        {
            HEX,
            DECIMAL,
            STRING
        }

        /// <summary>
        /// Gets a random integer
        /// </summary>
        /// <returns>int random value</returns>
        public static int GetRandomInt()
        {
            // The upper bound of Random.Next is exclusive, so int.MaxValue itself is never
            // returned.
            return GetRandomInt(int.MinValue, int.MaxValue);
        }

        /// <summary>
        /// Gets a random within the specified min and max bounds
        /// </summary>
        /// <param name="minVal">min bound</param>
        /// <param name="maxVal">max bound</param>
        /// <returns>int random value</returns>
        public static int GetRandomInt(int minVal, int maxVal)
        {
            return random.Next(minVal, maxVal);
        }

        /// <summary>
        /// Gets a random positive integer
        /// </summary>
        /// <returns>int random value</returns>
        public static int GetNonNegativeRandomInt()
        {
            return random.Next();
        }

        /// <summary>
        /// Gets a random SQL integer
        /// </summary>
        /// <returns>int random value</returns>
        public static int GetRandomSqlInt()
        {
            return GetRandomInt(SqlInt32.MinValue.Value, SqlInt32.MaxValue.Value);
        }

        /// <summary>
        /// Gets a random date time with the default start date (01/01/1970)
        /// </summary>
        /// <returns>random DateTime value</returns>
        public static DateTime GetRandomDateTime()
        {
            return GetRandomDateTime(DEFAULT_YEAR, DEFAULT_MONTH, DEFAULT_DAY);
        }

        /// <summary>
        /// Gets a random date time with the specified start year
        /// </summary>
        /// <param name="startYear">start date (yyyy)</param>
        /// <param name="startMonth">start date (mm)</param>
        /// <param name="startDay">start day (dd)</param>
        /// <returns>random DateTime value</returns>
        public static DateTime GetRandomDateTime(int startYear, int startMonth, int startDay)
        {
            DateTime start = new DateTime(startYear, startMonth, startDay);
            // Whole days from the start date to today. Random.Next throws for a negative range, so
            // the start date must not lie after today.
            int range = (DateTime.Today - start).Days;
            // Next(range) is exclusive, so today itself is never returned and the time of day is
            // always midnight.
            return start.AddDays(random.Next(range));
        }

        /// <summary>
        /// Gets a random double within the unit range 0.00 - 1.00
        /// </summary>
        /// <returns></returns>
        public static double GetRandomDouble()
        {
            return random.NextDouble();
        }

        /// <summary>
        /// Gets a random double with the specified lower and upper bounds
        /// </summary>
        /// <param name="minVal">Lower bound</param>
        /// <param name="maxVal">Upper bound</param>
        /// <returns>Random double</returns>
        public static double GetRandomDouble(double minVal, double maxVal)
        {
            double randDouble = random.NextDouble();
            return minVal + (randDouble * (maxVal - minVal));
        }

        /// <summary>
        /// Gets a positive decimal value
        /// </summary>
        /// <returns></returns>
        public static decimal GetPositiveMoney()
        {
            // Rounds to two places and then converts, e.g. 123.456 becomes 123.46; the result lies
            // in 0 to 1000.
            return (decimal)Math.Round(RandomizerUtility.GetRandomDouble(0, 1000), 2);
        }

        /// <summary>
        /// Gets a random alphanumeric string of the specified length
        /// </summary>
        /// <param name="length">specified length of the generated string</param>
        /// <returns>random string</returns>
        public static string GetRandomString(int length)
        {
            return GetRandomString(length, ALPHA_NUMERIC_CHARS);
        }

        /// <summary>
        /// Gets a random hexidecimal string of the specified length
        /// </summary>
        /// <param name="length">specified length of the generated string</param>
        /// <returns>random string</returns>
        public static string GetRandomHexString(int length)
        {
            return GetRandomString(length, HEX_CHARS);
        }

        /// <summary>
        /// Gets a random decimal string of the specified length
        /// </summary>
        /// <param name="length">specified length of the generated string</param>
        /// <returns>random string</returns>
        public static string GetRandomDecimalString(int length)
        {
            string toRet = GetRandomString(length, DECIMAL_CHARS);

            // Redraws the whole string until the first digit is not zero. Throws when length is 0,
            // because Substring(0, 1) needs at least one character.
            while (toRet.Substring(0, 1) == "0")
            {
                toRet = GetRandomString(length, DECIMAL_CHARS);
            }

            return toRet;
        }

        /// <summary>
        /// Generates a random string of the specified length using the specified charset
        /// </summary>
        /// <param name="length">specified length of the generated string</param>
        /// <param name="charset">specified characters to use from</param>
        /// <returns>random string</returns>
        private static string GetRandomString(int length, string charset)
        {
            StringBuilder builder = new StringBuilder();

            for (int idx = 0; idx < length; idx++)
            {
                // The upper bound is exclusive, so the index stays in 0 to Length - 1.
                builder.Append(charset.ElementAt(GetRandomInt(0, charset.Length)).ToString());
            }

            return builder.ToString();
        }

        /// <summary>
        /// Generates a multi segment string of random characters. 
        /// Example: Segment Length 8 with 4 Segments -> "ABCDEFGH-IJKLMNOP-QRSTUVWX-YZ12345 
        /// </summary>
        /// <param name="maxSegLength"></param>
        /// <param name="numSegments"></param>
        /// <returns>random multi segment string</returns>
        public static string GenerateMultiSegmentString(int numSegments, int maxSegLength, string segSeparator, MULTI_STRING_TYPE segType)
        {
            IList<string> segments = new List<string>();

            for (int idx = 0; idx < numSegments; idx++)
            {
                string seg = string.Empty;

                switch (segType)
                {
                    case MULTI_STRING_TYPE.HEX:
                        seg = GetRandomHexString(maxSegLength);
                        break;
                    case MULTI_STRING_TYPE.DECIMAL:
                        seg = GetRandomDecimalString(maxSegLength);
                        break;
                    case MULTI_STRING_TYPE.STRING:
                        seg = GetRandomString(maxSegLength);
                        break;
                }

                segments.Add(seg);
            }

            return string.Join(segSeparator, segments);
        }

        /// <summary>
        /// Gets a random true or false
        /// </summary>
        /// <returns>random boolean value</returns>
        public static bool GetRandomBool()
        {
            // Draws 0 or 1, and Convert maps any nonzero value to true.
            return Convert.ToBoolean(RandomizerUtility.GetRandomInt(0, 2));
        }

        /// <summary>
        /// Generates a random enum of the specified type
        /// e.g. T randValue = Random.GetRandomEnum<T>();
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static T GetRandomEnum<T>() where T : struct
        {
            Array values = Enum.GetValues(typeof(T));
            // Picks an index among the declared values, so only defined members come back, never
            // combined flag values.
            return (T)values.GetValue(RandomizerUtility.GetRandomInt(0, values.Length));
        }

        /// <summary>
        /// Returns an array of random bytes where the length is specified by the "n" parameter
        /// </summary>
        /// <param name="n">Length of the returned byte array</param>
        /// <returns>Randomized byte array</returns>
        public static byte[] GetRandomBytes(int n)
        {
            byte[] data = new byte[n];

            random.NextBytes(data);

            return data;
        }

        /// <summary>
        /// Generates a random long
        /// </summary>
        /// <returns></returns>
        public static long GetRandomLong()
        {
            byte[] data = new byte[8];

            random.NextBytes(data);

            // Eight random bytes read as one Int64, so the value can be negative and covers the
            // full long range.
            return BitConverter.ToInt64(data, 0);
        }

        /// <summary>
        /// Generates a random TimeSpan object
        /// </summary>
        /// <param name="includeHours">Include Hours in calculations</param>
        /// <param name="includeMinutes">Include Minutes in calculations</param>
        /// <param name="includeSeconds">Include Seconds in calculations</param>
        /// <param name="includeMilliSeconds">Include MilliSeconds in calculations</param>
        /// <returns>Randomized TimeSpan</returns>
        public static TimeSpan GetRandomTimeSpan(bool includeHours = true, bool includeMinutes = true, bool includeSeconds = true, bool includeMilliSeconds = true)
        {
            // The upper bounds are exclusive, so hours go up to 23, minutes and seconds up to 59
            // and milliseconds up to 999.
            int hours = includeHours == true ? GetRandomInt(0, 24) : 0;
            int minutes = includeMinutes == true ? GetRandomInt(0, 60) : 0;
            int seconds = includeSeconds == true ? GetRandomInt(0, 60) : 0;
            int milliSeconds = includeMilliSeconds == true ? GetRandomInt(0, 1000) : 0;

            return new TimeSpan(0, hours, minutes, seconds, milliSeconds);
        }

        /// <summary>
        /// Generates a random Email address with the specified user length
        /// </summary>
        /// <param name="usernameLength">User length</param>
        /// <returns>Random Email string</returns>
        public static string GetRandomEmail(int usernameLength)
        {
            string username = GetRandomString(usernameLength);

            return username + "@company.example";
        }

        /// <summary>
        /// Generates a random Telephone Number
        /// Area Code will not start with 37 or 96
        /// Prefix can not have an Abbreviation 411 or 555
        /// </summary>
        /// <returns>Random Telephone Number</returns>
        public static string GetRandomPhone()
        {
            // Gives 200 to 998, always three digits, so the two-character prefix check below is
            // safe.
            string areaCode = GetRandomInt(200, 999).ToString();

            // Check is phone number has abbreviation
            while (areaCode.Substring(0, 2) == "37" || areaCode.Substring(0, 2) == "96")
            {
                areaCode = GetRandomInt(200, 999).ToString();
            }

            string prefix = GetRandomInt(200, 999).ToString();
            string suffix = GetRandomInt(1000, 9999).ToString();

            // Check is phone number has abbreviation
            while ((prefix.Substring(1, 2) == "11" && (Convert.ToInt32(prefix) >= 211 && Convert.ToInt32(prefix) <= 911)) ||
                    prefix == "912" ||
                    prefix == "913" ||
                    prefix == "914" ||
                    prefix == "915" ||
                    prefix == "916" ||
                    prefix == "700" ||
                    prefix == "950" ||
                    prefix == "958" ||
                    prefix == "959" ||
                    (prefix == "555" && (Convert.ToInt32(suffix) >= 100 && Convert.ToInt32(suffix) <= 199)))
            {
                // Only the prefix is redrawn, and the suffix stays fixed.
                prefix = GetRandomInt(200, 999).ToString();
            }

            return areaCode + "-" + prefix + "-" + suffix;
        }
    }
}
