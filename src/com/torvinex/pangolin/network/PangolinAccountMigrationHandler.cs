using com.torvinex.rpc;

namespace com.torvinex.pangolin.network
{
	/// <summary>
	/// Answers the login when the account could belong to another login (a migration): it lets
	/// the player choose through the network manager's conflict dialog. Owned by issue 6.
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
	}
}
