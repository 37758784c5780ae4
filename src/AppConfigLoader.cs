using System;
using System.Collections.Generic;
using com.torvinex.cms;
using com.torvinex.pangolin.config;
using com.torvinex.sharedlang;
using pangolin.Utility;
using raksha;
using UnityEngine;

/// <summary>
/// App's sibling component that loads the game and language config: the shipped config at
/// startup, and the config fetched from the CMS when the menu is next entered.
/// </summary>
public class AppConfigLoader : MonoBehaviour
{
	/// <summary>
	/// Configs fetched from the CMS, waiting to be applied at the next LoadPendingConfig.
	/// </summary>
	public readonly Queue<ConfigLoader> PendingConfigLoaders = new Queue<ConfigLoader>();

	/// <summary>
	/// Loads the config the game starts with (the cached copy, else the shipped one).
	/// </summary>
	public static void StartupLoadConfig()
	{
		GameConfigHandler gameConfig = GameConfigHandler.Instance;
		GameConfig gameData = gameConfig.Data;
		Logger.InfoCh("config", "Loaded", gameConfig.Name, "version", gameConfig.Version,
			"for clients", gameData.minimumClientVersion, "to", gameData.maximumClientVersion);

		LangConfigHandler langConfig = LangConfigHandler.Instance;
		LangConfig langData = langConfig.Data;
		Logger.InfoCh("config", "Loaded", langConfig.Name, "version", langConfig.Version,
			"for clients", langData.minimumClientVersion, "to", langData.maximumClientVersion);
	}

	/// <summary>
	/// Applies the configs waiting in PendingConfigLoaders.
	/// </summary>
	public void LoadPendingConfig()
	{
		while (this.PendingConfigLoaders.Count > 0)
		{
			ConfigLoader loader = this.PendingConfigLoaders.Dequeue();
			// The game config checks the app version itself when set; the language config is
			// checked here.
			if (loader.Handle is LangConfigHandler &&
				!ProtoItem.FromBytes<LangConfig>(loader.Bytes, null).IsConfigCompatibleWithApp())
			{
				Logger.WarnCh("config", "Dropping", loader.ServerInfo.type, "version", loader.ServerInfo.version,
					"as it's not compatible with", "1.43.1.6360");
				continue;
			}

			Logger.InfoCh("config", "Loading", loader.ServerInfo.type, "version", loader.ServerInfo.version,
				"over", loader.ClientInfo.version);
			loader.Load();
		}
	}
}
