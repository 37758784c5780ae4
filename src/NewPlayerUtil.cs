using System;
using System.Collections.Generic;
using System.IO;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;
using UnityEngine;

/// <summary>
/// Makes the save of a brand-new player and removes a player's saved data.
/// </summary>
public static class NewPlayerUtil
{
	/// <summary>
	/// A new player has a fresh local id, the config's save version, the start amounts of the
	/// resource config and full keys from now; no name, no server id and no vehicles yet (the
	/// post-load checks unlock the starting ones).
	/// </summary>
	public static UserProfileTO CreateFreshProfileTo(GameConfigHandler config)
	{
		DateTime now = ServerTime.Instance != null ? ServerTime.Instance.GetCurrentTime() : DateTime.UtcNow;

		var resources = new List<Resource>();
		ResourcesConfig resourcesConfig = config.Data.ResourcesConfig;
		if (resourcesConfig != null && resourcesConfig.resources != null)
		{
			foreach (ResourceConfig resourceConfig in resourcesConfig.resources)
			{
				if (resourceConfig != null && resourceConfig.startAmount != 0)
				{
					resources.Add(new Resource {type = resourceConfig.resource, amount = resourceConfig.startAmount});
				}
			}
		}

		var profile = new UserProfileTO
		{
			LocalClide = Guid.NewGuid().ToString("N"),
			Version = config.Data.GlobalConfig.SaveVersion,
			RegistrationDateTs = DeviceSettings.RegistrationTimestamp,
			LastSaveSecs = DateUtils.DateTimeToUnixSecs(DateTime.UtcNow),
			Resources = resources.ToArray(),
			KeyRechargeStart = now.ToBinary(),
		};
		Logger.InfoCh("save", "New player profile created, localClide=", profile.LocalClide);
		return profile;
	}

	/// <summary>
	/// Removes the saved data and the loaded profile; with restart the app starts again and so
	/// begins as a new player.
	/// </summary>
	public static void DeleteProfile(bool restart)
	{
		DeleteProfileData();
		if (App.Instance != null && App.Instance.ProfileUtil != null)
		{
			App.Instance.ProfileUtil.ReplaceProfileForRecovery();
		}
		if (restart && App.Instance != null)
		{
			App.Instance.Restart();
		}
	}

	/// <summary>
	/// Deletes the profile save, its backups and temp file, and the shops' seen-offer files.
	/// </summary>
	public static void DeleteProfileData()
	{
		string[] files =
		{
			PlayerProfileUtil.UserProfilePath,
			PlayerProfileUtil.UserProfileTempPath,
			PlayerProfileUtil.UserProfileBackupPath,
			PlayerProfileUtil.UserProfileBackup2Path,
			"/" + PlayerShop.MainCacheFilename,
			"/" + PlayerShop.HolidayCacheFilename,
		};
		foreach (string file in files)
		{
			string path = Application.persistentDataPath + file;
			if (File.Exists(path))
			{
				File.Delete(path);
			}
		}
		Logger.InfoCh("save", "Profile data deleted");
	}
}
