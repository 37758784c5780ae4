// Stand-in for the maker's user service's AbstractUserService (com.torvinex.rpc.userservice):
// the base of the service of account commands ("user").
using System;

namespace com.torvinex.rpc.userservice
{
	public abstract class AbstractUserService : RpcService
	{
		protected AbstractUserService()
			: base("user")
		{
		}

		/// <summary>Called with each command the user service runs.</summary>
		public static Action<INetworkCommand> OnExecCmd;
	}
}
