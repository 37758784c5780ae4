// Stand-in for the maker's login library's CintaProvider (com.torvinex.rpc): logs in with the
// device's account secret (the cinta), kept in the environment's prefs under CINTA.
using UnityEngine;

namespace com.torvinex.rpc
{
	public class CintaProvider : AuthProvider
	{
		const string CintaKey = "CINTA";

		public CintaProvider()
		{
		}

		/// <summary>The cinta of the selected environment; empty when there is none yet.</summary>
		public static string Cinta
		{
			get { return EnvironmentPrefs.GetString(CintaKey, string.Empty); }
			set
			{
				EnvironmentPrefs.SetString(CintaKey, value);
				PlayerPrefs.Save();
			}
		}
	}
}
