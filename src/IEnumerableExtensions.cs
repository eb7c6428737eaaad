/*
 * Statistics and joining helpers for sequences: mode, median, population standard deviation, a
 * reverse iterator and comma- or newline-joined strings. The non-generic join overloads cast to
 * object and reuse the generic ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

public static class IEnumerableExtensions
{
	public static T Mode<T>(this IEnumerable<T> collection)
	{
		// On a tie, the value that reaches the top count first wins, so {1,2,2,1} returns 2. An
		// empty sequence returns default(T), and a null item throws because a Dictionary rejects
		// null keys.
		var counts = new Dictionary<T, int>();

		T mostCommon = default(T);
		var highestCount = 0;

		foreach (var item in collection)
		{
			int count;
			counts.TryGetValue(item, out count);
			++count;
			counts[item] = count;
			
			if(count > highestCount)
			{
				highestCount = count;
				mostCommon = item;
			}
		}
		
		return mostCommon;
	}


	 public static double Median(this IEnumerable<int> collection)
	{
		var items = collection.ToList();
	    items.Sort();

		// An empty input gives 0 instead of throwing.
		if(items.Count == 0)
			return 0;

	    if (items.Count % 2 == 0)
	    {
			// An even count averages the two middle values, so {1,3,5,7} gives (3+5)/2 = 4.
			var mid1 = items.Count / 2 - 1;
			var mid2 = items.Count / 2;
			var average = new List<int>{items[mid1], items[mid2]};
			return average.Average();
	    }

		// For an odd count this equals integer division, so 5 items pick index 2.
		var center = (int)(items.Count/2f);
        return items[center];
    }

	public static double StandardDeviation(this IEnumerable<int> collection, double? mean)
	{
		// Divides by Count, making this the population deviation. The collection is enumerated
		// several times. With no mean and an empty input, Average throws
		// InvalidOperationException.
		if(!mean.HasValue) mean = collection.Average();

		var meanDistances = collection.Select(val=>val - mean);
		var sumOfSquareDistances = meanDistances.Sum(distanceFromMean=>Math.Pow(distanceFromMean.Value,2));
		var result = sumOfSquareDistances / collection.Count();

		return Math.Sqrt(result);
	}

    public static IEnumerable<T> FastReverse<T>(this IList<T> items)
    {
        // Lazy, so items are read only when enumerated and later changes to the list are seen.
        for (int i = items.Count - 1; i >= 0; i--)
        {
            yield return items[i];
        }
    }

	public static string ToCommaSeparatedString<T, U>(this IEnumerable<KeyValuePair<T,U>> items)
	{
		return String.Join(",", items.Select(x => x.Key + ": " + x.Value).ToArray());
	}

    public static string ToCommaSeparatedString<T>(this IEnumerable<T> items)
	{
		return String.Join(",", items.Select(x => x.ToString()).ToArray());
	}

    public static string ToLineSeparatedString<T, U>(this IEnumerable<KeyValuePair<T,U>> items)
    {
        return String.Join("\n", items.Select(x => x.Key + ": " + x.Value).ToArray());
    }

    public static string ToLineSeparatedString<T>(this IEnumerable<T> items)
    {
        return String.Join("\n", items.Select(x => x.ToString()).ToArray());
    }

	public static string ToCommaSeparatedString(this IEnumerable items)
	{
		var list = items.Cast<object>().ToList();
		return list.ToCommaSeparatedString();
	}

    public static string ToLineSeparatedString(this IEnumerable items)
    {
        var list = items.Cast<object>().ToList();
        return list.ToLineSeparatedString();
    }
}
