// Stand-in for the maker's RPC library's NetworkLogger (com.torvinex.rpc): writes the calls the
// services make to the log.
namespace com.torvinex.rpc
{
	public class NetworkLogger
	{
		public NetworkLogger()
		{
		}

		/// <summary>Logs a command that the user service runs.</summary>
		public void LogUserServiceCmd(INetworkCommand command)
		{
			Logger.InfoCh("comms", "UserService command", command);
		}
	}
}
