// Stand-in for the maker's login library's LoginManager (com.torvinex.rpc): logs the comms in
// to the environment the end points select, with the given credential sources.
using System;
using com.torvinex.rpcservice;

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

		/// <summary>Starts logging in (issue 6).</summary>
		public void StartLogin()
		{
			throw new NotImplementedException();
		}
	}
}
