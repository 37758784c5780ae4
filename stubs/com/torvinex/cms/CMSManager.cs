// Stand-in for the maker's CMS library's CMSManager (com.torvinex.cms): asks the server for
// newer versions of the game's configs through the CMS service.
using System;
using System.Collections;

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
		/// loader for it to onConfigLoader; run as a coroutine (issue 6).
		/// </summary>
		public IEnumerator Fetch(ICoroutineRunner runner, ConfigHandle[] handles, bool forceFetch, Action<ConfigLoader> onConfigLoader)
		{
			throw new NotImplementedException();
		}
	}
}
