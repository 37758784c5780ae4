// Stand-in for the maker's login library's LoginManager (com.torvinex.rpc): logs the comms in
// to the environment the end points select (EnvironmentPrefs.environment, else the default),
// with the device's cinta (CintaProvider; the social sign-in never signs in here). The login is
// a POST to the end point's "login" path (RpcWire) of {cinta, loginBy, appVersion,
// migratedFrom}; the server answers {clide, cinta, ticketSeconds, serverTime, maintenance,
// upgrade, latestVersion, conflicts}, a new account's cinta when the device had none. Only a
// localhost end point is ever contacted. A login that starts as a new login (LoginPrefs.StartMode.NewLogin)
// asks for the developer login screen (OnShowDevLogin) instead, which logs in with LoginTo.
using System;
using System.Threading.Tasks;
using com.torvinex.rpc.userservice;
using com.torvinex.rpcservice;
using Newtonsoft.Json.Linq;

namespace com.torvinex.rpc
{
	public class LoginManager
	{
		readonly SAComms comms;
		readonly IEndPointProvider endPoints;
		readonly AuthProvider[] authProviders;

		public LoginManager(SAComms comms, IEndPointProvider endPoints, AuthProvider[] authProviders)
		{
			this.comms = comms;
			this.endPoints = endPoints;
			this.authProviders = authProviders;
		}

		/// <summary>Raised when the login asks for the developer login screen.</summary>
		public event Action OnShowDevLogin;

		/// <summary>The environments there are to log in to.</summary>
		public System.Collections.Generic.IEnumerable<string> Environments
		{
			get { return this.endPoints.EnvironmentEndPoints.Keys; }
		}

		/// <summary>
		/// Starts logging in; the comms hear how it ended on a later frame (SAComms.IsOnline and
		/// OnOffline).
		/// </summary>
		public void StartLogin()
		{
			if (LoginPrefs.Start == LoginPrefs.StartMode.NewLogin && this.OnShowDevLogin != null)
			{
				Logger.InfoCh("login", "New login: showing the developer login");
				this.OnShowDevLogin();
				return;
			}
			LoginTo(EnvironmentPrefs.environment);
		}

		/// <summary>Selects the environment and logs in to it.</summary>
		public void LoginTo(string environment)
		{
			EnvironmentPrefs.environment = environment;
			EndPointConfig endPoint;
			if (!this.endPoints.EnvironmentEndPoints.TryGetValue(environment, out endPoint))
			{
				endPoint = this.endPoints.DefaultEndPoint;
			}
			if (endPoint != null)
			{
				this.comms.Services.Config.NetConfig.host = endPoint.host;
			}
			this.comms.EndPoint = endPoint;
			Logger.InfoCh("login", "Logging in to environment", environment, "at", endPoint != null ? endPoint.host + ":" + endPoint.port : "(none)");
			this.comms.WaitForLoginAttempt(Attempt(endPoint));
		}

		Task<JObject> Attempt(EndPointConfig endPoint)
		{
			string cinta = string.Empty;
			foreach (AuthProvider provider in this.authProviders)
			{
				if (provider is CintaProvider)
				{
					cinta = CintaProvider.Cinta;
				}
			}
			var message = new JObject
			{
				{ "cinta", cinta },
				{ "loginBy", LoginBy.DEVICE.ToString() },
				{ "appVersion", this.comms.AppVersion },
				{ "migratedFrom", Authenticator.MigratedFrom },
			};
			return RpcWire.Post(endPoint, "login", message, this.comms.Services.Config.NetConfig.connectionTimeout);
		}
	}
}
