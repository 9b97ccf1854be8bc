/*
 * Looks up a key without throwing: a missing key is logged as an error, and the value type's
 * default, such as null or 0, is returned.
 */
using System.Collections.Generic;

public static class DictionaryExtensions
{
    public static L GetValueForKey<T, L>(this Dictionary<T, L> dict, T key)
    {
        if (dict.ContainsKey(key))
        {
            return dict[key];
        }

        AVDebug.LogError("Key " + key + " was not found in dictionary");

        return default(L);
    }
}
