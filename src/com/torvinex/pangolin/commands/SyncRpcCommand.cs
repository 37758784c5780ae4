using com.torvinex.rpc;

namespace com.torvinex.pangolin.commands
{
	/// <summary>
	/// The first call after login: gets the server's profile, league room and granted rewards.
	/// Sent and answered by the game service (issue 6).
	/// </summary>
	public class SyncRpcCommand : IAuditCommand
	{
		public SyncRpcCommand()
		{
		}

		public CallStatus CallStatus { get; private set; }

		public SyncResp Response { get; private set; }
	}
}
