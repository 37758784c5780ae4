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
		throw new NotImplementedException();
	}
}
