using System;
using UnityEngine;

namespace com.torvinex.pangolin.Util
{
	/// <summary>
	/// Opens mail to player support.
	/// </summary>
	public static class MailHelper
	{
		public const string SupportAddress = "support@pangolin.example";

		/// <summary>
		/// Opens a mail to support about a suspended account, naming the player's accounts.
		/// </summary>
		public static void SendAccountSuspensionEmail()
		{
			PlayerProfile profile = App.Instance.Profile;
			string body = profile != null ? "LocalClide=" + profile.LocalClide + " ServerClide=" + profile.ServerClide : string.Empty;
			Application.OpenURL("mailto:" + SupportAddress
				+ "?subject=" + Uri.EscapeDataString(Lang.Tran("accountmigration-email-subject", "Account suspended"))
				+ "&body=" + Uri.EscapeDataString(body));
		}
	}
}
