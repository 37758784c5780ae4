/*
 * Sets up the game's RPC communications. The constructor builds the network settings from the game
 * config's network section and registers two services. StartLogin then creates a LoginManager over
 * this object, sets the start mode and begins login, showing a dev login dialog when the manager
 * asks for one. The game config data must be loaded before construction, because the base
 * constructor's argument reads it.
 */
using com.torvinex.rpc;
using com.torvinex.network;
using com.torvinex.pangolin.config;
using com.torvinex.rpcservice;

namespace com.torvinex.pangolin {
	public class PangolinComms : SAComms {
		public GameService GameService { get; private set; }
		public PangolinCmsService CMSService { get; private set; }

		public override string AppVersion {
			get {
				return "1.43.1.6360";
			}
		}

		/// <summary>
		/// Each link of the chain is null-checked, so this is false until the services and
		/// authentication exist.
		/// </summary>
		public bool IsAuthenticated {
			get {
				return Services != null && Services.Authentication != null && Services.Authentication.Authorised;
			}
		}

		private LoginManager loginManager;

		/// <summary>
		/// The services are registered after the base constructor has created Services from this
		/// config.
		/// </summary>
		public PangolinComms() : base(DefaultRPCServicesConfig() ) {
			Services.Register(GameService = new GameService());
			Services.Register(CMSService = new PangolinCmsService());
		}

		private static RpcServicesConfig DefaultRPCServicesConfig()
		{
			NetworkConfig netConfig = GameConfigHandler.Instance.Data.NetworkConfig;

			var conf = new RpcServicesConfig
			{
				AutoPauseResume = true,
				DefaultSecondsGivenToPause = 10,
				Mocked = false,
				NetConfig = new NetworkConfiguration {
					connectionTimeout = netConfig.connectionTimeout,
					responseTimeout   = netConfig.responseTimeout,
					keepAliveTimer    = netConfig.keepAliveTimer,
					soReadTimeout     = netConfig.soReadTimeout,
					soWriteTimeout    = netConfig.soWriteTimeout,
					timeTravelTolerance = netConfig.timeTravelTolerance,
					retryCount				= 0,
					retryWaitTime			= 333,
					logger = new PangolinNetworkLoggable()
				}
			};
			return conf;
		}

		public void StartLogin(LoginPrefs.StartMode startMode, AuthProvider[] authProviders)
		{
			// A new manager replaces any earlier one on each call. The dev login handler is
			// attached before StartLogin so an early request is not missed.
			loginManager = new LoginManager(this, AppConfig.EnvLogins, authProviders);
			LoginPrefs.Start = startMode;
			loginManager.OnShowDevLogin += HandleShowDevLogin;
			loginManager.StartLogin();
		}

		void HandleShowDevLogin ()
		{
			DevLoginDialog.Show(loginManager);
		}


	}
}
