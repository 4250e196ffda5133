using System;
using System.Data;
using System.Linq;

namespace LordeVan.Utilities.Database
{
    public static class DBRowExtensions
    {
        /// <summary>
        /// Get field from DB row and do type conversion If not null
        /// </summary>
        public static T? GetFromDB<T>(this DataRow r, string key) where T : struct
        {
            // The cast unboxes, so the column's stored type must match T exactly; an int column
            // read as long throws InvalidCastException.
            return r[key] is DBNull ? (T?)null : (T)r[key];
        }

        /// <summary>
        /// Get field from DB row and do type conversion If not null
        /// </summary>
        public static string GetFromDB(this DataRow r, string key)
        {
            return r.GetFromDB<string>(key, null);
        }

        /// <summary>
        /// Get field from DB row and do type conversion If not null
        /// </summary>
        /// <param name="d">Default value if db null</param>
        public static T GetFromDB<T>(this DataRow r, string key, T d)
        {
            return r[key] is DBNull ? d : (T)r[key];
        }

        /// <summary>
        /// A missing column and a DBNull value are told apart, so callers can give each its own
        /// default; only a present, non-null value reaches the cast.
        /// </summary>
        public static T GetFromDBIfExists<T>(this DataRow r, string key, T DBNullDefault, T notExistsDefault)
        {
            if (r.Table.Columns.Contains(key))
            {
                if (r[key] is DBNull)
                {
                    return DBNullDefault;
                }
            }
            else
            {
                return notExistsDefault;
            }
            // Reached only when the column exists and holds a value; the cast throws if the stored
            // type is not T.
            return (T)r[key];
        }

        /// <summary>
        /// Get field from DB row and do type conversion If not null
        /// </summary>
        public static T? GetFromDBIfExists<T>(this DataRow r, string key, T? DBNullDefault = null, T? notExistsDefault = null) where T : struct
        {
            if (r.Table.Columns.Contains(key))
            {
                if (r[key] is DBNull)
                {
                    return DBNullDefault;    
                }
            }
            else
            {
                return notExistsDefault;
            }
            return (T)r[key];
        }

        /// <summary>
        /// Get field from DB row and do type conversion If not null
        /// </summary>
        public static string GetFromDBIfExists(this DataRow r, string key, string DBNullDefault = null, string notExistsDefault = null)
        {
            return r.GetFromDBIfExists<string>(key, DBNullDefault, notExistsDefault);
        }

        /// <summary>
        /// Get field from DB row and do type conversion If not null
        /// </summary>
        public static bool? GetFromDBAsBoolIfExists<T>(this DataRow r, string key, T? DBNullDefault = null, T? notExistsDefault = null) where T : struct, IConvertible
        {
            // Both defaults are of type T, so they pass through the same Convert.ToBoolean as a
            // real value; a non-zero number becomes true.
            T? value = r.GetFromDBIfExists<T>(key, DBNullDefault, notExistsDefault);
            if (value != null)
            {
                return Convert.ToBoolean(value.Value);
            }
            return null;
        }

    }
}
