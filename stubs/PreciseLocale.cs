// Stand-in for the PreciseLocale native plugin (global): the device's language, region and
// currency, read here from the process's culture (en-US when the process has none).
using System.Globalization;

public class PreciseLocale
{
	static CultureInfo Culture
	{
		get
		{
			CultureInfo culture = CultureInfo.CurrentCulture;
			return string.IsNullOrEmpty(culture.Name) || culture.IsNeutralCulture ? new CultureInfo("en-US") : culture;
		}
	}

	static RegionInfo Region
	{
		get { return new RegionInfo(Culture.Name); }
	}

	/// <summary>Language and region, e.g. "en_US".</summary>
	public static string GetLanguageID()
	{
		return GetLanguage() + "_" + GetRegion();
	}

	/// <summary>The two-letter language code, e.g. "en".</summary>
	public static string GetLanguage()
	{
		return Culture.TwoLetterISOLanguageName;
	}

	/// <summary>The two-letter region code, e.g. "US".</summary>
	public static string GetRegion()
	{
		return Region.TwoLetterISORegionName;
	}

	/// <summary>The ISO 4217 currency code, e.g. "USD".</summary>
	public static string GetCurrencyCode()
	{
		return Region.ISOCurrencySymbol;
	}

	/// <summary>The currency symbol, e.g. "$".</summary>
	public static string GetCurrencySymbol()
	{
		return Region.CurrencySymbol;
	}
}
