/*
 * Merge copies every entry of src into dest through the indexer, so a key already in dest takes
 * src's value. A null src leaves dest unchanged.
 */
using System.Collections.Generic;

namespace RenvaZa.GAnalitics
{
    static class GAHelpers
    {
        public static void Merge<TKey, TValue>(this IDictionary<TKey, TValue> dest, IDictionary<TKey, TValue> src)
        {
            if (src != null)
            {
                foreach (var key in src.Keys)
                    dest[key] = src[key];
            }
        }
    }
}
