/*
 * Static helpers that turn numbers, currency amounts, durations and colours into display strings,
 * using TextPresets for suffixes and format patterns.
 */
using RC.Currency;
using System;
using System.Globalization;
using UnityEngine;

public static class TextFormatter
{
	public static string FormatNumber(int number)
	{
		// N0 groups digits by the current culture and only commas become spaces, so under a
		// comma-grouping culture 1234567 becomes 1 234 567.
		return number.ToString("N0").Replace(',', ' ');
	}

    public static float ConvertStringToFloat(string inputString)
    {
        // Commas become dots before an invariant parse, so 3,5 gives 3.5. However, 1,234.5 becomes
        // 1.234.5 and throws FormatException.
        return float.Parse(inputString.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
    }

	public static string FormatCoins(int number)
	{
		string res = number.ToString("N0").Replace(',', ' ');
		return res + TextPresets.COINS;
	}
	
	public static string FormatCurrency(CurrencyItem currency)
	{
		return FormatCurrency(currency.Money, currency.CurrencyType);
	}
	
	public static string FormatCurrency(int money, CurrencyType currencyType)
	{
		// The sign is dropped, so -500 coins formats as 500 plus the coins suffix; Math.Abs throws
		// OverflowException for int.MinValue. Types other than coins and crystals get no suffix.
		money = Math.Abs(money);
		string res = FormatNumber(money);
		switch (currencyType)
		{
			case CurrencyType.COINS:
				res += TextPresets.COINS;
				break;
			case CurrencyType.CRYSTALS:
				res += TextPresets.CRYSTALS;
				break;
		}
		return res;
	}
	
	public static string FormatType(CurrencyType currencyType)
	{
		string res = string.Empty;
		switch (currencyType)
		{
			case CurrencyType.COINS:
				res = TextPresets.COINS;
				break;
			case CurrencyType.CRYSTALS:
				res = TextPresets.CRYSTALS;
				break;
		}
		return res;
	}
	
	public static string FormatTimeForSpecailEvent(TimeSpan time)
	{
		return FormatTimeHhmmss(time);
	}
   
    public static string FormatTimeHhmmss(float time)
    {
        return FormatTimeHhmmss(TimeSpan.FromSeconds(time));
    }

	public static string FormatTimeHhmmss(TimeSpan time)
	{
		// Shows only two units, starting from the largest nonzero one. For example, 3725 s is 1 h
		// 2 min 5 s and uses the hour-minute pattern with 1 and 2.
		if (time.Days == 0)
		{
			if (time.Hours == 0)
			{
				if (time.Minutes == 0)
				{
					return string.Format(TextPresets.text_formatter_just_seconds, 
					                     time.Seconds);
				}
				return string.Format(TextPresets.text_formatter_minut_seconds, 
				                     time.Minutes, 
				                     time.Seconds);
			}
			return string.Format(TextPresets.text_formatter_hour_minutes, 
			                     time.Hours, 
			                     time.Minutes);
		}
		return string.Format(TextPresets.text_formatter_day_hours, 
		                     time.Days, 
		                     time.Hours);
	}
	
	public static string FormatTimeForStopwatcher(double time)
	{
		var t = TimeSpan.FromSeconds(time);
		// Only the Minutes, Seconds and tenths components are shown, so 75.37 s gives 1, 15 and 3;
		// whole hours and days are not in the output.
		if (t.Minutes == 0)
		{
			return string.Format(TextPresets.text_formatter_stopwatcher_seconds, 
			                     t.Seconds,
			                     t.Milliseconds / 100);
		}
		return string.Format(TextPresets.text_formatter_stopwatcher_minutes, 
		                     t.Minutes,
		                     t.Seconds,
		                     t.Milliseconds / 100);
	}

    public static string FormatColorToHex(Color32 color)
    {
        // Produces upper-case RRGGBBAA, for example (255,128,0,255) gives FF8000FF.
        string hex = color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2") + color.a.ToString("X2");
        return hex;
    }
}
