using System;
using UnityEngine;

/// <summary>
/// Settings of this device, kept in PlayerPrefs.
/// </summary>
public static class DeviceSettings
{
	/// <summary>
	/// A yes/no setting kept in PlayerPrefs under its key ("1" or "0"); reads as a bool.
	/// </summary>
	public class BoolSetting
	{
		private readonly string key;
		private readonly bool defaultValue;

		public BoolSetting(string key, bool defaultValue)
		{
			this.key = key;
			this.defaultValue = defaultValue;
		}

		public bool Value
		{
			get
			{
				if (!PlayerPrefs.HasKey(this.key))
				{
					return this.defaultValue;
				}
				return PlayerPrefs.GetString(this.key) == "1";
			}
			set
			{
				PlayerPrefs.SetString(this.key, value ? "1" : "0");
				PlayerPrefs.Save();
			}
		}

		public static implicit operator bool(BoolSetting setting)
		{
			return setting.Value;
		}
	}

	private const string RegistrationTimestampKey = "DeviceSettings.RegistrationTimestamp";
	private const string LanguageKey = "DeviceSettings.Language";

	private static readonly BoolSetting appsFlyerEnabled = new BoolSetting("DeviceSettings.AppsFlyerEnabled", true);
	// Sending straight to Kinesis is only for early versions and testing (see App.Start), so it is
	// off unless turned on for the device.
	private static readonly BoolSetting kinesisFirehoseEnabled = new BoolSetting("DeviceSettings.KinesisFirehoseEnabled", false);

	/// <summary>
	/// Set when the profile must be replaced by the server's copy at the next sync (after an
	/// account recovery); cleared once that is done.
	/// </summary>
	public static readonly BoolSetting RecoverProfileFromNetwork = new BoolSetting("DeviceSettings.RecoverProfileFromNetwork", false);

	/// <summary>
	/// Fired with the new language code when the player picks another language.
	/// </summary>
	public static event Action<string> LanguageChanged;

	public static bool AppsFlyerEnabled
	{
		get
		{
			return appsFlyerEnabled.Value;
		}
	}

	public static bool KinesisFirehoseEnabled
	{
		get
		{
			return kinesisFirehoseEnabled.Value;
		}
	}

	/// <summary>
	/// Unix time in milliseconds of this device's first registration; 0 or less when not set yet.
	/// </summary>
	public static long RegistrationTimestamp
	{
		get
		{
			long value;
			if (long.TryParse(PlayerPrefs.GetString(RegistrationTimestampKey, "0"), out value))
			{
				return value;
			}
			return 0;
		}
		set
		{
			PlayerPrefs.SetString(RegistrationTimestampKey, value.ToString());
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// The language code the player picked; null while none was picked.
	/// </summary>
	public static string Language
	{
		get
		{
			return PlayerPrefs.HasKey(LanguageKey) ? PlayerPrefs.GetString(LanguageKey) : null;
		}
		set
		{
			if (value == Language)
			{
				return;
			}
			PlayerPrefs.SetString(LanguageKey, value);
			PlayerPrefs.Save();
			if (LanguageChanged != null)
			{
				LanguageChanged(value);
			}
		}
	}
}
