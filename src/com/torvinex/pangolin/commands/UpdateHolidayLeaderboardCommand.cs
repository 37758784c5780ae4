using System;
using com.torvinex.pangolin.model;

namespace com.torvinex.pangolin.commands
{
	/// <summary>
	/// Sends the player's entry on a holiday leaderboard group and fetches the group's entries; the
	/// answer goes to the response handler.
	/// </summary>
	public class UpdateHolidayLeaderboardCommand : AbstractGameServiceRpc<UpdateHolidayLeaderboardReq, UpdateLeagueRoomResp>
	{
		private readonly string leaderboardGroupId;

		private readonly LeagueRoomEntryTO entry;

		private readonly Action<UpdateLeagueRoomResp> responseHandler;

		public UpdateHolidayLeaderboardCommand()
		{
		}

		public UpdateHolidayLeaderboardCommand(string leaderboardGroupId, LeagueRoomEntryTO entry, Action<UpdateLeagueRoomResp> responseHandler)
		{
			this.leaderboardGroupId = leaderboardGroupId;
			this.entry = entry;
			this.responseHandler = responseHandler;
		}

		public override string RpcName
		{
			get { return "UPDATE_HOLIDAY_LEADERBOARD"; }
		}

		protected override void PopulateRequest(UpdateHolidayLeaderboardReq request)
		{
			request.leaderboardGroupId = leaderboardGroupId;
			request.entry = entry;
		}

		protected override void HandleResponse(UpdateLeagueRoomResp response)
		{
			if (responseHandler != null)
			{
				responseHandler(response);
			}
		}
	}
}
