/*
 * Helpers for lists and sequences: seeded shuffle, index filtering, padding, repetition,
 * concatenation, random removal, middle slicing, null filtering and unordered comparison. The
 * random ones draw from UnityEngine.Random.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public static class ListExtension
{
    public static IEnumerable<T> Shuffle<T>(this List<T> list, int seed)
    {
        // Saves and restores Unity's global random state, so a fixed seed gives a repeatable order
        // without disturbing other callers. ToList forces the sort while the seed is still set.
        var currentRandomState = UnityEngine.Random.seed;
        UnityEngine.Random.seed = seed;
        var shuffled = list.OrderBy(e => UnityEngine.Random.value).ToList();
        UnityEngine.Random.seed = currentRandomState;
        return shuffled;
    }

    //Word to the wise -  the value of the item being iterated could change during the course of the iteration.
    public static IEnumerable<int> IndexesWhere<T>(this List<T> list, Func<T, bool> predicate)
    {
        // Lazy, so the predicate runs only when the result is enumerated.
        return Enumerable.Range(0, list.Count)
          .Where(i => predicate(list[i]));
    }

    /// <summary>
    /// Adds count default values, such as nulls or zeros, after whatever the list already holds.
    /// </summary>
    public static void Fill<T>(this List<T> empty, int count)
    {
        for(var i = 0; i < count; i++)
            empty.Add(default(T));
    }

    /// <summary>
    /// Repeats the first element count times, and throws on an empty list.
    /// </summary>
    public static List<T> Duplicate<T>(this List<T> singleton, int count)
    {
        return Enumerable.Range(0, count)
                .Select(i => singleton.First())
                .ToList();
    }

    /// <summary>
    /// Copies both inputs into a new list right away rather than chaining lazily.
    /// </summary>
    public static IEnumerable<T> Append<T>(this IEnumerable<T> list, IEnumerable<T> other)
    {
        var newList = new List<T>();
        newList.AddRange(list);
        newList.AddRange(other);
        return newList;
    }

    public static TSource RandomOneAndRemove<TSource>(this List<TSource> list)
    {
        // The int overload excludes the maximum, so the index lies in [0, Count). An empty list
        // gives 0, and list[0] then throws.
        var index = UnityEngine.Random.Range(0, list.Count);
        var item = list[index];
        list.RemoveAt(index);
        return item;
    }

    public static IEnumerable<TSource> TakeFromMiddle<TSource>(this List<TSource> list, int count)
    {
        var takeFrom = new List<TSource>();
        // Starts one before the middle and is clamped so count items fit. With 6 items and count 2
        // the index is 2, returning items 2 and 3. With count 6 the clamp brings it to 0.
        var index = list.Count / 2 - 1;
        index = UnityEngine.Mathf.Clamp(index, 0, list.Count - count);

        for(var i=0;i<count;i++)
            takeFrom.Add(list[i + index]);

        return takeFrom;
    }

    public static string MkString<T>(this IEnumerable<T> list, string separator)
    {
        return String.Empty;
    }

    public static Dictionary<K,V> WithoutNullValues<K, V>(this Dictionary<K, V> dic)
    {
        return dic.ToList().Where(kvp => kvp.Value != null).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
    }

    public static List<T> WithoutNullValues<T>(this List<T> list)
    {
        return list.Where(e => e != null).ToList();
    }

    public static bool ContentsEqual<T>(this List<T> list, List<T> other)
    {
        // Checks equal counts and that each element of list is contained in other. Duplicates are
        // not paired one to one, so {1,1,2} and {1,2,2} compare equal.
        return list.Count == other.Count && list.All(e => other.Contains(e));
    }
}
