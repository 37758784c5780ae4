using System;
using System.Collections.Generic;
using com.torvinex.cms;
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
		throw new NotImplementedException();
	}

	/// <summary>
	/// Applies the configs waiting in PendingConfigLoaders.
	/// </summary>
	public void LoadPendingConfig()
	{
		throw new NotImplementedException();
	}
}
