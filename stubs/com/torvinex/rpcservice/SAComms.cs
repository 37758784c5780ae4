// Stand-in for the maker's comms, SAComms (com.torvinex.rpcservice): the game's link to its
// server: its services, login state and the events of the connection. Each RPC goes as JSON
// over HTTP to the host and port of the selected login environment (issue 6).
using System;
using com.torvinex.network.proto;
using com.torvinex.rpc;
using com.torvinex.rpc.userservice;

namespace com.torvinex.rpcservice
{
	public abstract class SAComms
	{
		protected SAComms(RpcServicesConfig config)
		{
			Services = new RpcServices(config);
			Services.Register(new UserService());
			Authenticator = new Authenticator();
		}

		/// <summary>The app version the comms tell the server.</summary>
		public abstract string AppVersion { get; }

		public RpcServices Services { get; private set; }

		public Authenticator Authenticator { get; private set; }

		public ILoginMigrationHandler LoginMigrationHandler { get; set; }

		/// <summary>Whether the server is known to be in maintenance.</summary>
		public bool IsInMaintenance { get; set; }

		/// <summary>Whether the comms are logged in and connected; false until a login succeeds.</summary>
		public bool IsOnline { get; protected set; }

		public event Action OnNetworkDisconnected;
		public event Action<CommsException> OnError;
		public event Action OnOffline;
		public event Action<long> OnServerTimestampReceived;
		public event Action<VersionInfoTO> OnOptionalUpgrade;
		public event Action<VersionInfoTO> OnForceUpgrade;
		public event Action OnSystemInMaintenance;
		public event Action OnSystemOutOfMaintenance;
	}
}
