using System;
using com.torvinex.rpc;

namespace com.torvinex.pangolin.network
{
	/// <summary>
	/// Answers the login when the account could belong to another login (a migration): it lets
	/// the player choose through the network manager's conflict dialog, and moves the device to
	/// the account picked: its profile is loaded from the network after a restart.
	/// </summary>
	public class PangolinAccountMigrationHandler : ILoginMigrationHandler
	{
		private readonly App app;

		private readonly NetworkManager networkManager;

		public PangolinAccountMigrationHandler(App app, NetworkManager networkManager)
		{
			this.app = app;
			this.networkManager = networkManager;
		}

		public void HandleLoginConflicts(LoginConflict[] conflicts)
		{
			PangolinLoginConflict[] pangolinConflicts = Array.ConvertAll(conflicts, c => new PangolinLoginConflict { loginBy = c.loginBy, clide = c.clide });
			this.app.CoroutineRunner.StartProfiledCoroutine("AccountConflict", this.networkManager.RunAccountConflictDialog(
				pangolinConflicts,
				selected => this.MigrateTo(conflicts[Array.IndexOf(pangolinConflicts, selected)])));
		}

		private void MigrateTo(LoginConflict conflict)
		{
			string currentClide = this.networkManager.Comms.Services.Authentication != null ? this.networkManager.Comms.Services.Authentication.Clide : null;
			if (conflict.clide == currentClide)
			{
				Logger.InfoCh("login", "Account conflict: keeping", currentClide);
				return;
			}

			Logger.WarnCh("login", "Account conflict: moving from", currentClide, "to", conflict.clide, "by", conflict.loginBy);
			PangolinAnalytics.TrackAccountMigration(conflict.clide, conflict.loginBy);
			this.networkManager.Comms.Authenticator.SetPermanentMigration(conflict.loginBy, conflict.cinta, serverClide: currentClide);
			this.networkManager.ClearProfileAndMarkToLoadFromNetwork();
			this.app.Restart();
		}
	}
}
