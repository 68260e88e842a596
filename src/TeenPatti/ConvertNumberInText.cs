/*
 * Shortens an amount by dividing it by the largest power of 1000 (10^(3×suffixes value)) it
 * reaches, rounding to two decimals and appending that suffix name; for example, 1234567 becomes
 * 1.23 plus the name of value 2.
 */
using System;

namespace TeenPatti
{
	public static class ConvertNumberInText
	{
		public static string AbbreviateNumber(double money)
		{
			int decimals = 2;
			string result = money.ToString();
			foreach (suffixes suffix in Enum.GetValues(typeof(suffixes)))
			{
				double threshold = 1d * Math.Pow(10d, (double)((int)suffix * 3));
				string suffixText = Enum.GetName(typeof(suffixes), (int)suffix);
				// Value 0 has a threshold of 1, so amounts below 1000 keep no suffix.
				if ((int)suffix == 0)
				{
					suffixText = string.Empty;
				}
				if (money >= threshold)
				{
					result = Math.Round(money / threshold, decimals, MidpointRounding.ToEven).ToString() + suffixText;
				}
				else
				{
					return result;
				}
			}
			return result;
		}
	}
}
