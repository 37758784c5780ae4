// Stand-in for the maker's CMS library's CMSManager (com.torvinex.cms): asks the server for
// newer versions of the game's configs through the CMS service.
using System;
using System.Collections;
using com.torvinex.network;
using com.torvinex.rpc;
using Newtonsoft.Json.Linq;

namespace com.torvinex.cms
{
	public class CMSManager
	{
		readonly CmsService service;

		public CMSManager(CmsService service)
		{
			this.service = service;
		}

		/// <summary>Gives the player's registration time (Unix milliseconds), which the server may use.</summary>
		public Func<long> GetPlayerRegistrationDate;

		/// <summary>
		/// Fetches each config the server has in a newer version than the handle's and hands a
		/// loader for it to onConfigLoader; run as a coroutine. Ends without loaders when the call
		/// fails or is cancelled.
		/// </summary>
		public IEnumerator Fetch(ICoroutineRunner runner, ConfigHandle[] handles, bool forceFetch, Action<ConfigLoader> onConfigLoader)
		{
			long registrationDate = GetPlayerRegistrationDate != null ? GetPlayerRegistrationDate() : 0;
			var command = new CmsFetchCommand(handles, forceFetch, registrationDate);
			RpcCall call = this.service.SendFetch(command);
			while (call.Status.Status == NetworkCallStatus.WAITING || call.Status.Status == NetworkCallStatus.SENDING)
			{
				yield return null;
			}
			if (call.Status.Status != NetworkCallStatus.FINISHED || command.Configs == null)
			{
				Logger.InfoCh("config", "CMS fetch ended without configs", call.Status.Status);
				yield break;
			}
			Logger.InfoCh("config", "CMS fetch: the server has", command.Configs.Count, "newer configs");
			foreach (JToken config in command.Configs)
			{
				string type = (string)config["type"];
				ConfigHandle handle = Array.Find(handles, h => h.Name == type);
				if (handle == null)
				{
					continue;
				}
				onConfigLoader(new ConfigLoader
				{
					ClientInfo = new ConfigInfo { type = handle.Name, version = handle.Version },
					ServerInfo = new ConfigInfo { type = type, version = (string)config["version"] },
					Handle = handle,
					Bytes = Convert.FromBase64String((string)config["data"]),
				});
			}
		}
	}
}
