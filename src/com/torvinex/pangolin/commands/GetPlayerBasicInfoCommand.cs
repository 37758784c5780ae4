/*
 * Sends the clide of each login conflict in one request and writes each returned info back onto
 * the conflict at the same position. Answers are matched to conflicts by index, not by any id.
 */
using com.torvinex.pangolin.network;

namespace com.torvinex.pangolin.commands
{
	/// <summary>
	/// Asks the server about the accounts of login conflicts and fills each one's
	/// playerBasicInfo.
	/// </summary>
	public class GetPlayerBasicInfoCommand : AbstractGameServiceRpc<GetPlayerBasicInfoReq, GetPlayerBasicInfoResp>
	{
		private readonly PangolinLoginConflict[] conflicts;

		public GetPlayerBasicInfoCommand()
		{
		}

		public GetPlayerBasicInfoCommand(PangolinLoginConflict[] conflicts)
		{
			this.conflicts = conflicts;
		}

		public override string RpcName
		{
			get { return "GET_PLAYER_BASIC_INFO"; }
		}

		protected override void PopulateRequest(GetPlayerBasicInfoReq request)
		{
			// Request slot i holds conflicts[i].clide, which is what lets HandleResponse pair
			// infos[i] with conflicts[i].
			request.clides = new string[conflicts.Length];
			for (int i = 0; i < conflicts.Length; i++)
			{
				request.clides[i] = conflicts[i].clide;
			}
		}

		protected override void HandleResponse(GetPlayerBasicInfoResp response)
		{
			// The loop stops at the shorter array. For example, with 3 conflicts and 2 infos, only
			// the first two conflicts get playerBasicInfo and the third keeps its old value.
			for (int i = 0; i < conflicts.Length && i < response.infos.Length; i++)
			{
				conflicts[i].playerBasicInfo = response.infos[i];
			}
		}
	}
}
