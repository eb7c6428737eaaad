public static class MathUtils
{
	/// <summary>
	/// 1st, 2nd, 3rd, 4th ... 11th, 12th, 13th ... 21st, 101st, 111th.
	/// </summary>
	public static string ToOrdinalString(int number)
	{
		string suffix = "th";
		int lastTwoDigits = number % 100;
		if (lastTwoDigits < 11 || lastTwoDigits > 13)
		{
			switch (number % 10)
			{
			case 1:
				suffix = "st";
				break;
			case 2:
				suffix = "nd";
				break;
			case 3:
				suffix = "rd";
				break;
			}
		}
		return number + suffix;
	}
}
