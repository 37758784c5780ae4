// Stand-in for the maker's shared translation library Lang (reached as Lang, TorviNex.Lang.Lang,
// com.torvinex.sharedlang.Lang and com.torvinex.lang.Lang): a text is the one the translation config
// (LangConfigHandler) holds for its key, else its fallback text, else its key, with each [Name]
// replaced.
using System.Collections.Generic;
using System.Globalization;
using com.torvinex.sharedlang;
using UnityEngine.UI;

public class Lang
{
	/// <summary>The culture that numbers and dates are written in: the invariant culture here.</summary>
	public static CultureInfo Culture { get { return CultureInfo.InvariantCulture; } }

	public static string Tran(string key)
	{
		return Lookup(key, null);
	}

	public static string Tran(string key, string fallback)
	{
		return Lookup(key, fallback);
	}

	/// <summary>The text with [replaceKey] replaced by replaceValue.</summary>
	public static string Tran(string key, string replaceKey, string replaceValue)
	{
		return Replace(Lookup(key, null), replaceKey, replaceValue);
	}

	public static string Tran(string key, string replaceKey, string replaceValue, string fallback)
	{
		return Replace(Lookup(key, fallback), replaceKey, replaceValue);
	}

	/// <summary>The text with each [Name] of the table replaced by its value.</summary>
	public static string Tran(string key, Dictionary<string, string> replacements, string fallback)
	{
		string text = Lookup(key, fallback);
		if (replacements != null)
		{
			foreach (KeyValuePair<string, string> pair in replacements)
			{
				text = Replace(text, pair.Key, pair.Value);
			}
		}
		return text;
	}

	/// <summary>Writes Tran(key, replaceKey, replaceValue) into the label, if there is one.</summary>
	public static void SetTran(Text label, string key, string replaceKey, string replaceValue)
	{
		if (label != null) label.text = Tran(key, replaceKey, replaceValue);
	}

	public static void SetTran(Text label, string key, string replaceKey, string replaceValue, string fallback)
	{
		if (label != null) label.text = Tran(key, replaceKey, replaceValue, fallback);
	}

	static string Lookup(string key, string fallback)
	{
		Translation[] translations = LangConfigHandler.Instance.Data.translations;
		if (translations != null)
		{
			foreach (Translation translation in translations)
			{
				if (translation.id == key) return translation.text;
			}
		}
		if (fallback != null) return fallback;
		return key ?? string.Empty;
	}

	static string Replace(string text, string replaceKey, string replaceValue)
	{
		if (string.IsNullOrEmpty(replaceKey)) return text;
		return text.Replace("[" + replaceKey + "]", replaceValue ?? string.Empty);
	}
}
