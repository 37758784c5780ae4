// Stand-in for the maker's comms, SAComms (com.torvinex.rpcservice): the game's link to its
// server: its services, login state and the events of the connection. Each RPC goes as JSON
// over HTTP to the host and port of the selected login environment (issue 6). A login attempt
// (LoginManager) runs in the background; its end is reported from the frame loop (SACommsRunner):
// a failed login leaves the comms offline and raises OnOffline.
using System;
using System.Threading.Tasks;
using com.torvinex.network.proto;
using com.torvinex.rpc;
using com.torvinex.rpc.userservice;
using UnityEngine;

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

		/// <summary>The login attempt in flight, ending with the reason it failed; null when none.</summary>
		Task<string> loginAttempt;

		SACommsRunner runner;

		/// <summary>Takes the login attempt in flight; its end is reported on a later frame.</summary>
		internal void WaitForLoginAttempt(Task<string> attempt)
		{
			this.loginAttempt = attempt;
			if (this.runner == null)
			{
				GameObject go = new GameObject("SAComms");
				UnityEngine.Object.DontDestroyOnLoad(go);
				this.runner = go.AddComponent<SACommsRunner>();
				this.runner.Comms = this;
			}
		}

		/// <summary>Reports a login attempt that has ended; the runner calls it once a frame.</summary>
		internal void Service()
		{
			if (this.loginAttempt == null || !this.loginAttempt.IsCompleted)
			{
				return;
			}
			Task<string> attempt = this.loginAttempt;
			this.loginAttempt = null;
			string reason = attempt.IsCompletedSuccessfully ? attempt.Result : attempt.Exception.GetBaseException().Message;
			Logger.WarnCh("login", "Login failed, offline:", reason);
			this.IsOnline = false;
			this.Services.Authentication = null;
			if (this.OnOffline != null)
			{
				this.OnOffline();
			}
		}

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
