// Stand-in for the maker's login library's Authenticator (com.torvinex.rpc): keeps which login
// an account uses, in the selected environment's prefs.
using com.torvinex.rpc.userservice;
using UnityEngine;

namespace com.torvinex.rpc
{
	public class Authenticator
	{
		const string MigratedFromKey = "MIGRATED_FROM_CLIDE";

		/// <summary>
		/// Makes the account of this cinta the one the login source leads to from now on: the cinta
		/// is kept as the device's login (the social logins never sign in here), and the account
		/// the device used before (serverClide) is told to the server on the next login, which
		/// records the move.
		/// </summary>
		public void SetPermanentMigration(LoginBy loginBy, string cinta, string serverClide)
		{
			Logger.InfoCh("login", "Permanent migration by", loginBy, "from", serverClide);
			if (!string.IsNullOrEmpty(cinta))
			{
				CintaProvider.Cinta = cinta;
			}
			EnvironmentPrefs.SetString(MigratedFromKey, serverClide ?? string.Empty);
			PlayerPrefs.Save();
		}

		/// <summary>The account a migration moved the device from, not yet told to the server.</summary>
		internal static string MigratedFrom
		{
			get { return EnvironmentPrefs.GetString(MigratedFromKey, string.Empty); }
			set
			{
				EnvironmentPrefs.SetString(MigratedFromKey, value);
				PlayerPrefs.Save();
			}
		}
	}
}
