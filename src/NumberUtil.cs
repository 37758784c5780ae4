using System;

/// <summary>
/// Number formatting for the UI.
/// </summary>
public static class NumberUtil
{
	/// <summary>
	/// A multiplier as translated bonus text, such as a 1.5 multiplier as a 50% bonus; null when
	/// there is no bonus to show.
	/// </summary>
	public static string TranMultiplierAsBonusPercent(float multiplier)
	{
		int percent = (int)Math.Round((multiplier - 1f) * 100f);
		if (percent <= 0)
		{
			return null;
		}
		return Lang.Tran("bonus-percent", "Percent", percent.ToString(), "+[Percent]%");
	}
}
