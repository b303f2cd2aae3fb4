/*
 * Two-level dictionary keyed by T1 then T2, whose indexer creates a missing inner dictionary on
 * read.
 */
using System.Collections.Generic;

public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>>
{    
    /// <summary>
    /// This hides the base indexer only when called through this type; through a Dictionary
    /// reference, a missing key still throws.
    /// </summary>
    public new Dictionary<T2, T3> this[T1 key]
    {
        get
        {
            if (!base.ContainsKey(key))
                base.Add(key, new Dictionary<T2, T3>());

            Dictionary<T2, T3> innerDict;
            base.TryGetValue(key, out innerDict);

            return innerDict;
        }
    }

    public bool ContainsKey(T1 key1, T2 key2)
    {
        Dictionary<T2, T3> innerDict;
        base.TryGetValue(key1, out innerDict);
        if (innerDict == null)
            return false;

        return innerDict.ContainsKey(key2);
    }
}
