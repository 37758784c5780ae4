/*
 * Tells the server that one mission of an event is complete, carrying the event id, the mission id
 * and a profile set through SetProfile. PopulateRequest copies these three values into the
 * request, and SaveImpl and Load carry the same three through PersistedCompleteEventMission, so a
 * queued request can be rebuilt after a restart. The server's answer is ignored.
 */
using com.torvinex.pangolin.model;
using com.torvinex.pangolin.network;
using raksha;
using Rpc;

namespace com.torvinex.pangolin.commands
{
	/// <summary>
	/// Tells the server that a mission of an event is complete, with the profile attached. It is
	/// persisted like the other profile-carrying requests.
	/// </summary>
	public class CompleteEventMissionRpcCommand : AbstractPersistedGameServiceRpc<CompleteEventMissionReq, ProtoItem, PersistedCompleteEventMission>, IProfileAttachedCommand
	{
		private string eventId;

		private string missionId;

		private UserProfileTO profileTo;

		/// <summary>
		/// All three fields stay null until Load fills them from a saved form.
		/// </summary>
		public CompleteEventMissionRpcCommand()
		{
		}

		public CompleteEventMissionRpcCommand(string eventId, string missionId)
		{
			this.eventId = eventId;
			this.missionId = missionId;
		}

		public override RpcType RpcEnumType
		{
			get
			{
				return RpcType.COMPLETE_EVENT_MISSION;
			}
		}

		/// <summary>
		/// Keeps what DeepCopy returns rather than the passed object itself.
		/// </summary>
		public void SetProfile(UserProfileTO to)
		{
			profileTo = (UserProfileTO)((ProtoItem)to).DeepCopy();
		}

		protected override void PopulateRequest(CompleteEventMissionReq request)
		{
			request.eventId = eventId;
			request.missionId = missionId;
			request.profile = profileTo;
		}

		protected override void HandleResponse(ProtoItem response)
		{
		}

		protected override void Load(PersistedCompleteEventMission item)
		{
			eventId = item.eventId;
			missionId = item.missionId;
			profileTo = item.profile;
		}

		public override PersistedCompleteEventMission SaveImpl()
		{
			return new PersistedCompleteEventMission
			{
				eventId = eventId,
				missionId = missionId,
				profile = profileTo
			};
		}

		/// <summary>
		/// Reports a profile only once SetProfile, or Load with a saved profile, has set one. A
		/// command built from the two ids alone reports false.
		/// </summary>
		public override bool DoesSendProfile()
		{
			return profileTo != null;
		}
	}
}
