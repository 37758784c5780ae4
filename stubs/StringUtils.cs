// Stand-in for the maker's shared library StringUtils (reached as StringUtils and
// com.torvinex.sharedutility.StringUtils): numbers written with thousands separators.
using System.Globalization;

public class StringUtils
{
	/// <summary>1234567 gives "1,234,567".</summary>
	public static string AddCommasToNumber(long number)
	{
		return number.ToString("#,0", CultureInfo.InvariantCulture);
	}

	/// <summary>At most two decimals, without trailing zeros: 1234.5f gives "1,234.5".</summary>
	public static string AddCommasToNumber(float number)
	{
		return number.ToString("#,0.##", CultureInfo.InvariantCulture);
	}

	public static string AddCommasToInt(int number)
	{
		return AddCommasToNumber(number);
	}

	public static string AddCommasToLong(long number)
	{
		return AddCommasToNumber(number);
	}

	public static string AddCommasToFloat(float number)
	{
		return AddCommasToNumber(number);
	}
}
