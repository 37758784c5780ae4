// Stand-in for the maker's user service (com.torvinex.rpc.userservice): runs account commands,
// such as recovering an account, on the server.
using System.Collections;

namespace com.torvinex.rpc.userservice
{
	public class UserService : AbstractUserService
	{
		/// <summary>Sends the command and waits for its answer; run as a coroutine.</summary>
		public IEnumerator ExecuteCoroutine(INetworkCommand command)
		{
			if (OnExecCmd != null)
			{
				OnExecCmd(command);
			}
			RpcCall call = Send((IRpcCommand)command, null);
			return WaitFor(call);
		}
	}
}
