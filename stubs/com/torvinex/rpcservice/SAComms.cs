// Stand-in for the maker's comms, SAComms (com.torvinex.rpcservice): the game's link to its
// server: its services, login state and the events of the connection. A login (LoginManager)
// posts to the environment's "login" path; once logged in, the services' calls are sent in
// batches, one batch at a time, to its "rpc" path (RpcWire: JSON over HTTP). The network work
// runs in the background and its results are handed to the game from the frame loop
// (SACommsRunner). A call waits in the queue while the comms are offline; when a batch cannot
// be sent its calls go back to the front of the queue, to go after the next login, and the comms
// go offline (OnError, then OnNetworkDisconnected). Every answer carries the server's time and
// maintenance state; the state is handed to the game with each answer (OnSystemInMaintenance or
// OnSystemOutOfMaintenance), and the game compares it with the state it holds. A login answered
// with the accounts that it conflicts with goes to the LoginMigrationHandler.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using com.torvinex.network;
using com.torvinex.network.proto;
using com.torvinex.rpc;
using com.torvinex.rpc.userservice;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace com.torvinex.rpcservice
{
	public abstract class SAComms
	{
		protected SAComms(RpcServicesConfig config)
		{
			Services = new RpcServices(config, this);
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

		/// <summary>The end point of the last login; the calls go there.</summary>
		internal EndPointConfig EndPoint;

		/// <summary>The login attempt in flight, ending with the server's answer; null when none.</summary>
		Task<JObject> loginAttempt;

		/// <summary>The calls waiting to be sent, oldest first.</summary>
		readonly List<RpcCall> queue = new List<RpcCall>();

		/// <summary>The batch in flight and its calls; null when none.</summary>
		Task<JObject> batch;
		List<RpcCall> batchCalls;

		/// <summary>When a requested disconnect happens (realtime seconds); negative when none.</summary>
		float disconnectAt = -1f;

		SACommsRunner runner;

		/// <summary>Takes the login attempt in flight; its end is reported on a later frame.</summary>
		internal void WaitForLoginAttempt(Task<JObject> attempt)
		{
			this.loginAttempt = attempt;
			EnsureRunner();
		}

		/// <summary>Adds a call to the queue; it is sent with the next batch while online.</summary>
		internal void Queue(RpcCall call)
		{
			this.queue.Add(call);
			EnsureRunner();
		}

		/// <summary>Closes the connection after the given seconds (at once for 0).</summary>
		internal void Disconnect(float seconds)
		{
			if (seconds <= 0f)
			{
				GoOffline();
			}
			else
			{
				this.disconnectAt = Time.realtimeSinceStartup + seconds;
			}
		}

		void EnsureRunner()
		{
			if (this.runner == null)
			{
				GameObject go = new GameObject("SAComms");
				UnityEngine.Object.DontDestroyOnLoad(go);
				this.runner = go.AddComponent<SACommsRunner>();
				this.runner.Comms = this;
			}
		}

		/// <summary>Reports what the network did; the runner calls it once a frame.</summary>
		internal void Service()
		{
			if (this.disconnectAt >= 0f && Time.realtimeSinceStartup >= this.disconnectAt)
			{
				this.disconnectAt = -1f;
				GoOffline();
			}
			if (this.loginAttempt != null && this.loginAttempt.IsCompleted)
			{
				Task<JObject> attempt = this.loginAttempt;
				this.loginAttempt = null;
				if (attempt.IsCompletedSuccessfully)
				{
					LoggedIn(attempt.Result);
				}
				else
				{
					LoginFailed(attempt.Exception.GetBaseException().Message);
				}
			}
			if (this.batch != null && this.batch.IsCompleted)
			{
				Task<JObject> sent = this.batch;
				List<RpcCall> calls = this.batchCalls;
				this.batch = null;
				this.batchCalls = null;
				if (sent.IsCompletedSuccessfully)
				{
					Answered(calls, sent.Result);
				}
				else
				{
					BatchFailed(calls, sent.Exception.GetBaseException());
				}
			}
			this.queue.RemoveAll(call => call.Status.Status == NetworkCallStatus.CANCELLED);
			if (this.batch == null && this.IsOnline && this.queue.Count > 0)
			{
				SendBatch();
			}
		}

		void LoginFailed(string reason)
		{
			Logger.WarnCh("login", "Login failed, offline:", reason);
			this.IsOnline = false;
			this.Services.Authentication = null;
			if (this.OnOffline != null)
			{
				this.OnOffline();
			}
		}

		void LoggedIn(JObject answer)
		{
			string clide = (string)answer["clide"];
			string cinta = (string)answer["cinta"];
			if (string.IsNullOrEmpty(clide) || string.IsNullOrEmpty(cinta))
			{
				LoginFailed("the server's answer has no account: " + answer.ToString(Newtonsoft.Json.Formatting.None));
				return;
			}
			if (CintaProvider.Cinta != cinta)
			{
				CintaProvider.Cinta = cinta;
			}
			Authenticator.MigratedFrom = string.Empty;
			long ticketSeconds = (long?)answer["ticketSeconds"] ?? 3600;
			this.Services.Authentication = new Authentication
			{
				Authorised = true,
				Clide = clide,
				ExpiresAt = DateTime.UtcNow.AddSeconds(ticketSeconds),
			};
			this.Services.network = new NetworkConnection();
			this.Services.network.ConnectionInfo.State = NetworkState.CONNECTED;
			this.IsOnline = true;
			Logger.InfoCh("login", "Logged in as", clide);
			ReadServerState(answer);

			string upgrade = (string)answer["upgrade"];
			VersionInfoTO latest = (VersionInfoTO)RpcWire.FromJson(answer["latestVersion"], typeof(VersionInfoTO));
			if (upgrade == "FORCE" && this.OnForceUpgrade != null)
			{
				this.OnForceUpgrade(latest);
			}
			else if (upgrade == "OPTIONAL" && this.OnOptionalUpgrade != null)
			{
				this.OnOptionalUpgrade(latest);
			}

			LoginConflict[] conflicts = (LoginConflict[])RpcWire.FromJson(answer["conflicts"], typeof(LoginConflict[]));
			if (conflicts != null && conflicts.Length > 0 && this.LoginMigrationHandler != null)
			{
				this.LoginMigrationHandler.HandleLoginConflicts(conflicts);
			}
		}

		/// <summary>The server's time and maintenance state that each answer carries.</summary>
		void ReadServerState(JObject answer)
		{
			long? serverTime = (long?)answer["serverTime"];
			if (serverTime.HasValue && this.OnServerTimestampReceived != null)
			{
				this.OnServerTimestampReceived(serverTime.Value);
			}
			bool maintenance = (bool?)answer["maintenance"] ?? false;
			this.IsInMaintenance = maintenance;
			Action handler = maintenance ? this.OnSystemInMaintenance : this.OnSystemOutOfMaintenance;
			if (handler != null)
			{
				handler();
			}
		}

		void SendBatch()
		{
			var calls = new JArray();
			foreach (RpcCall call in this.queue)
			{
				call.Status.Status = NetworkCallStatus.SENDING;
				calls.Add(new JObject
				{
					{ "service", call.Service },
					{ "rpc", call.Command.RpcName },
					{ "header", RpcWire.ToJson(call.Header) },
					{ "request", RpcWire.ToJson(call.Request) },
				});
			}
			var message = new JObject
			{
				{ "clide", this.Services.Authentication.Clide },
				{ "appVersion", AppVersion },
				{ "calls", calls },
			};
			this.batchCalls = new List<RpcCall>(this.queue);
			this.queue.Clear();
			this.batch = RpcWire.Post(this.EndPoint, "rpc", message, this.Services.Config.NetConfig.responseTimeout);
		}

		void Answered(List<RpcCall> calls, JObject answer)
		{
			ReadServerState(answer);
			JArray results = answer["results"] as JArray;
			for (int i = 0; i < calls.Count; i++)
			{
				RpcCall call = calls[i];
				if (call.Status.Status == NetworkCallStatus.CANCELLED)
				{
					continue;
				}
				JObject result = results != null && i < results.Count ? results[i] as JObject : null;
				string error = result == null ? "no answer for the call" : (string)result["error"];
				if (error != null)
				{
					call.Error = error;
					Logger.WarnCh("comms", "Server refused", call.Service, call.Command.RpcName, error);
				}
				else
				{
					try
					{
						call.Command.ReceiveResponse(RpcWire.FromJson(result["response"], call.Command.ResponseType));
					}
					catch (Exception e)
					{
						Logger.ErrorCh("comms", 53, "Handling the answer to", call.Command.RpcName, "failed", e);
					}
				}
				if (call.Status.Status != NetworkCallStatus.CANCELLED)
				{
					call.Status.Status = NetworkCallStatus.FINISHED;
				}
			}
		}

		void BatchFailed(List<RpcCall> calls, Exception error)
		{
			Logger.WarnCh("comms", "Batch of", calls.Count, "calls failed, they wait for the next login:", error.Message);
			foreach (RpcCall call in calls)
			{
				if (call.Status.Status != NetworkCallStatus.CANCELLED)
				{
					call.Status.Status = NetworkCallStatus.WAITING;
				}
			}
			this.queue.InsertRange(0, calls);
			CommsException commsError = error as CommsException ?? new CommsException(error.Message, error);
			if (this.OnError != null)
			{
				this.OnError(commsError);
			}
			GoOffline();
		}

		void GoOffline()
		{
			if (this.Services.network != null)
			{
				this.Services.network.ConnectionInfo.State = NetworkState.DISCONNECTED;
			}
			if (!this.IsOnline)
			{
				return;
			}
			Logger.InfoCh("comms", "Disconnected");
			this.IsOnline = false;
			this.Services.Authentication = null;
			if (this.OnNetworkDisconnected != null)
			{
				this.OnNetworkDisconnected();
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
