// Stand-in for the maker's user service's AbstractUserService (com.torvinex.rpc.userservice):
// the base of the service of account commands.
using System;

namespace com.torvinex.rpc.userservice
{
	public abstract class AbstractUserService
	{
		/// <summary>Called with each command the user service runs.</summary>
		public static Action<INetworkCommand> OnExecCmd;
	}
}
