/*
 * Sends an event id and a mission id, both fixed at construction, to the server and ignores the
 * answer it gets back.
 */
using raksha;

namespace com.torvinex.pangolin.commands
{
	/// <summary>
	/// Tells the server that a mission of an event has started.
	/// </summary>
	public class StartEventMissionRpcCommand : AbstractGameServiceRpc<StartEventMissionReq, ProtoItem>
	{
		private readonly string eventId;

		private readonly string missionId;

		public StartEventMissionRpcCommand()
		{
		}

		public StartEventMissionRpcCommand(string eventId, string missionId)
		{
			this.eventId = eventId;
			this.missionId = missionId;
		}

		public override string RpcName
		{
			get { return "START_EVENT_MISSION"; }
		}

		protected override void PopulateRequest(StartEventMissionReq request)
		{
			request.eventId = eventId;
			request.missionId = missionId;
		}

		/// <summary>
		/// Nothing is read from the answer, so this command exposes no result for callers to
		/// inspect.
		/// </summary>
		protected override void HandleResponse(ProtoItem response)
		{
		}
	}
}
