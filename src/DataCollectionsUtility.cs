/*
 * Extension helpers for lists and dictionaries that append several items at once, add entries only
 * under a condition, and return null instead of throwing when a key is missing.
 */
using System.Collections.Generic;

namespace LordeVan.Utilities
{
    public static class DataCollectionsUtility
    {
        public static void AddRange<T>(this IList<T> l, params T[] p)
        {
            foreach (var d in p)
            {
                l.Add(d);
            }
        }

        public static void AddRange<T>(this List<T> l, params T[] p)
        {
            // The cast binds to List<T>'s own AddRange(IEnumerable<T>) instead of this params
            // extension.
            l.AddRange((IEnumerable<T>)p);
        }

        public static void AddIfNotNull<TKey, TValue>(this Dictionary<TKey, TValue> d, TKey key, TValue value)
        {
            if (value != null)
            {
                // Add still throws on a duplicate key, but a null value is skipped without
                // checking the key.
                d.Add(key, value);
            }
        }
        public static void AddIfHasValue<TKey, TValue>(this Dictionary<TKey, TValue> d, TKey key, TValue? value) where TValue : struct
        {
            if (value.HasValue)
            {
                d.Add(key, value.Value);
            }
        }
        public static void AddDefaultIfKeyIsMissing<TKey, TValue>(this Dictionary<TKey, TValue> d, TKey key) where TValue : new()
        {
            // An existing entry is left unchanged; only a missing key gets a newly constructed
            // TValue.
            if (!d.ContainsKey(key))
            {
                TValue v = new TValue();
                d.Add(key, v);
            }
        }
        public static TValue GetValueOrNull<TKey, TValue>(this Dictionary<TKey, TValue> d, TKey key) where TValue : class
        {
            if (d.ContainsKey(key))
            {
                return d[key];
            }
            // A missing key gives null instead of the KeyNotFoundException the indexer would
            // throw.
            return null;
        }
        public static TValue? GetValueOrNullable<TKey, TValue>(this Dictionary<TKey, TValue> d, TKey key) where TValue : struct
        {
            if (d.ContainsKey(key)) return d[key];
            return null;
        }
    }
}
