using com.torvinex.rpc;

namespace com.torvinex.pangolin.commands
{
	/// <summary>
	/// Tells the server that a mission of an event has started (issue 6).
	/// </summary>
	public class StartEventMissionRpcCommand : IAuditCommand
	{
		private readonly string eventId;

		private readonly string missionId;

		public StartEventMissionRpcCommand(string eventId, string missionId)
		{
			this.eventId = eventId;
			this.missionId = missionId;
		}

		public CallStatus CallStatus { get; private set; }
	}
}
