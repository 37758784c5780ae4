using System;
using UnityEngine;

/// <summary>
/// Flags kept in PlayerPrefs. The *Cached values are read once by RefreshCaches, so code that
/// runs every frame does not touch PlayerPrefs.
/// </summary>
public static class PlayerPrefKeys
{
	public enum PrecachingValue
	{
		On,
		Off,
	}

	private const string TermsAcceptedKey = "TermsAccepted";
	private const string PrecachingKey = "Precaching";
	private const string IsHackerKey = "IsHacker";
	private const string BlockedIAPKey = "BlockedIAP";

	public static PrecachingValue PrecachingValueCached { get; private set; }

	public static bool BlockedIAPValueCached { get; private set; }

	/// <summary>
	/// Set once the player accepts the terms at startup.
	/// </summary>
	public static bool TermsAcceptedValue
	{
		get
		{
			return GetBool(TermsAcceptedKey);
		}
		set
		{
			SetBool(TermsAcceptedKey, value);
		}
	}

	/// <summary>
	/// The server's verdict that this player cheated, as given at the last sync.
	/// </summary>
	public static bool IsHackerValue
	{
		get
		{
			return GetBool(IsHackerKey);
		}
		set
		{
			SetBool(IsHackerKey, value);
		}
	}

	/// <summary>
	/// The server's block on in-app purchases for this player, as given at the last sync.
	/// </summary>
	public static bool BlockedIAPValue
	{
		get
		{
			return GetBool(BlockedIAPKey);
		}
		set
		{
			SetBool(BlockedIAPKey, value);
		}
	}

	public static void RefreshCaches()
	{
		PrecachingValue precaching;
		if (!Enum.TryParse(PlayerPrefs.GetString(PrecachingKey, PrecachingValue.On.ToString()), out precaching))
		{
			precaching = PrecachingValue.On;
		}
		PrecachingValueCached = precaching;
		BlockedIAPValueCached = BlockedIAPValue;
	}

	private static bool GetBool(string key)
	{
		return PlayerPrefs.GetString(key, "0") == "1";
	}

	private static void SetBool(string key, bool value)
	{
		PlayerPrefs.SetString(key, value ? "1" : "0");
		PlayerPrefs.Save();
	}
}
