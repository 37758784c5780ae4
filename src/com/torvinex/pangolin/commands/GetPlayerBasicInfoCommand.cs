using com.torvinex.pangolin.network;
using com.torvinex.rpc;

namespace com.torvinex.pangolin.commands
{
	/// <summary>
	/// Asks the server about the accounts of login conflicts and fills each one's
	/// playerBasicInfo (issue 6).
	/// </summary>
	public class GetPlayerBasicInfoCommand : IAuditCommand
	{
		private readonly PangolinLoginConflict[] conflicts;

		public GetPlayerBasicInfoCommand(PangolinLoginConflict[] conflicts)
		{
			this.conflicts = conflicts;
		}

		public CallStatus CallStatus { get; private set; }
	}
}
