// Stand-in for the maker's login library's LoginManager (com.torvinex.rpc): logs the comms in
// to the environment the end points select (EnvironmentPrefs.environment, else the default),
// with the given credential sources. Only a localhost end point is ever contacted: the attempt
// is an HTTP request to it. The login exchange over that connection belongs to the issue "Talk
// to the game server"; until then every attempt ends as a failed login (the comms go offline
// and the game retries later), whether the end point cannot be reached or it answers.
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using com.torvinex.rpcservice;

namespace com.torvinex.rpc
{
	public class LoginManager
	{
		const int DefaultConnectionTimeoutMs = 10000;

		static readonly HttpClient http = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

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

		/// <summary>
		/// Starts logging in; the comms hear how it ended on a later frame (never online here, see
		/// the top of this file).
		/// </summary>
		public void StartLogin()
		{
			string environment = EnvironmentPrefs.environment;
			EndPointConfig endPoint;
			if (!this.endPoints.EnvironmentEndPoints.TryGetValue(environment, out endPoint))
			{
				endPoint = this.endPoints.DefaultEndPoint;
			}

			int timeoutMs = this.comms.Services.Config.NetConfig.connectionTimeout;
			if (endPoint != null)
			{
				this.comms.Services.Config.NetConfig.host = endPoint.host;
			}
			Logger.InfoCh("login", "Logging in to environment", environment, "at", endPoint != null ? endPoint.host + ":" + endPoint.port : "(none)");
			this.comms.WaitForLoginAttempt(Attempt(environment, endPoint, timeoutMs > 0 ? timeoutMs : DefaultConnectionTimeoutMs));
		}

		/// <summary>Makes the attempt; ends with the reason the login failed.</summary>
		static async Task<string> Attempt(string environment, EndPointConfig endPoint, int timeoutMs)
		{
			if (endPoint == null || string.IsNullOrEmpty(endPoint.host))
			{
				return "no end point for environment " + environment;
			}
			if (!IsLocalHost(endPoint.host))
			{
				return "not contacted: " + endPoint.host + " is not localhost";
			}

			string url = (endPoint.useSsl ? "https" : "http") + "://" + endPoint.host + ":" + endPoint.port + "/";
			try
			{
				using (var timeout = new CancellationTokenSource(timeoutMs))
				using (HttpResponseMessage response = await http.GetAsync(url, timeout.Token).ConfigureAwait(false))
				{
					return url + " answered " + (int)response.StatusCode + ", but this stand-in has no login exchange";
				}
			}
			catch (OperationCanceledException)
			{
				return "cannot reach " + url + ": no answer within " + timeoutMs + " ms";
			}
			catch (HttpRequestException e)
			{
				return "cannot reach " + url + ": " + e.Message;
			}
		}

		static bool IsLocalHost(string host)
		{
			IPAddress address;
			return string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase)
				|| (IPAddress.TryParse(host, out address) && IPAddress.IsLoopback(address));
		}
	}
}
