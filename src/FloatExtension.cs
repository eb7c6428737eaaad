/*
 * Formats floats for display as integers, percentages, seconds and clock-style times, and snaps
 * values dragged in GUI code while Control is held. Every conversion truncates through a cast or
 * floor instead of rounding.
 */
using UnityEngine;

public static class FloatExtension
{
	public static string AsIntString(this float floatValue)
	{
		// The cast truncates toward zero: 2.9 gives "2" and -2.9 gives "-2".
		return ((int)floatValue).ToString();
	}
	
	public static int AsWholePercentage(this float floatValue)
	{
		// Expects a 0..1 fraction, so 0.456 becomes 45.
		return (int)(floatValue * 100);
	}

	public static string AsWholePercentageString(this float floatValue)
	{
		return floatValue.AsWholePercentage().ToString() + "%";
	}

    public static string AsSecsString(this float floatValue)
    {
        // Always three decimals, so 1.5 gives "1.500 secs".
        return floatValue.ToString("f3") + " secs";
    }

    /// <summary>
    /// currentOffset carries the part removed by the last snap, so small deltas add up. With snap
    /// 10, Value 0 and delta 3, Value ends at 0 with offset 3. A second delta of 3 gives 6, which
    /// snaps to 10 with offset -4. It reads Event.current, so it only works while a GUI event is
    /// being processed.
    /// </summary>
    public static void SnapValue(ref float Value, ref float currentOffset, float delta, float snapValue)
    {
        if (UnityEngine.Event.current.control)
        {
            Value += currentOffset + delta;
            currentOffset = (Value + Mathf.Sign(Value) * snapValue * 0.5f) % snapValue;
			currentOffset -= Mathf.Sign(Value) * snapValue * 0.5f;
            Value -= currentOffset ;
        }
        else
        {
            Value += delta;
        }
    }

    public static string AsTime(this float toConvert, string format)
    {
        // Dot-style formats show seconds within the minute plus a fraction, joined by ':'. For
        // example, 75.25 with "00.0" gives "15:2".
        switch (format)
        {
            case "00.0":
                return string.Format("{0:00}:{1:0}", Mathf.Floor(toConvert) % 60, Mathf.Floor(toConvert * 10 % 10));
            case "#0.0":
                return string.Format("{0:#0}:{1:0}", Mathf.Floor(toConvert) % 60, Mathf.Floor(toConvert * 10 % 10));
            case "00.00":
                return string.Format("{0:00}:{1:00}", Mathf.Floor(toConvert) % 60, Mathf.Floor(toConvert * 100 % 100));
            case "00.000":
                return string.Format("{0:00}:{1:000}", Mathf.Floor(toConvert) % 60, Mathf.Floor(toConvert * 1000 % 1000));
            case "#00.000":
                return string.Format("{0:#00}:{1:000}", Mathf.Floor(toConvert) % 60, Mathf.Floor(toConvert * 1000 % 1000));
            case "#0:00":
                // Colon-style formats show whole minutes and then seconds, so 125.7 with "#0:00"
                // gives "2:05".
                return string.Format("{0:#0}:{1:00}", Mathf.Floor(toConvert / 60), Mathf.Floor(toConvert % 60));
            case "#00:00":
                return string.Format("{0:#00}:{1:00}", Mathf.Floor(toConvert / 60), Mathf.Floor(toConvert % 60));
            case "0:00.0":
                return string.Format("{0:0}:{1:00}.{2:0}", Mathf.Floor(toConvert / 60), Mathf.Floor(toConvert % 60), Mathf.Floor(toConvert * 10 % 10));			
            case "#0:00.0":
                return string.Format("{0:#0}:{1:00}.{2:0}", Mathf.Floor(toConvert / 60), Mathf.Floor(toConvert % 60), Mathf.Floor(toConvert * 10 % 10));			
            case "0:00.00":
                return string.Format("{0:0}:{1:00}.{2:00}", Mathf.Floor(toConvert / 60), Mathf.Floor(toConvert % 60), Mathf.Floor(toConvert * 100 % 100));
            case "#0:00.00":
                return string.Format("{0:#0}:{1:00}.{2:00}", Mathf.Floor(toConvert / 60), Mathf.Floor(toConvert % 60), Mathf.Floor(toConvert * 100 % 100));
            case "0:00.000":
                return string.Format("{0:0}:{1:00}.{2:000}", Mathf.Floor(toConvert / 60), Mathf.Floor(toConvert % 60), Mathf.Floor(toConvert * 1000 % 1000));
            case "#0:00.000":
                return string.Format("{0:#0}:{1:00}.{2:000}", Mathf.Floor(toConvert / 60), Mathf.Floor(toConvert % 60), Mathf.Floor(toConvert * 1000 % 1000));
        }

        // Any format not listed returns the literal "error" instead of throwing.
        return "error";
    }
}
