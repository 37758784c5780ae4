/*
 * Sends a request for a slice of the global leaderboard and passes the server's answer to an
 * optional callback. The start, count and callback are set once at construction and do not change;
 * PopulateRequest copies start and count into the request.
 */
using System;

namespace com.torvinex.pangolin.commands
{
	/// <summary>
	/// Fetches a range of the global leaderboard; the answer goes to the response handler.
	/// </summary>
	public class GetGlobalLeaderboardCommand : AbstractGameServiceRpc<GetGlobalLeaderboardReq, GetGlobalLeaderboardResp>
	{
		private readonly int start;

		private readonly int count;

		private readonly Action<GetGlobalLeaderboardResp> responseHandler;

		/// <summary>
		/// This constructor leaves start and count at 0 and the handler null, so any answer is
		/// dropped by the null check in HandleResponse.
		/// </summary>
		public GetGlobalLeaderboardCommand()
		{
		}

		public GetGlobalLeaderboardCommand(int start, int count, Action<GetGlobalLeaderboardResp> responseHandler)
		{
			this.start = start;
			this.count = count;
			this.responseHandler = responseHandler;
		}

		public override string RpcName
		{
			get { return "GET_GLOBAL_LEADERBOARD"; }
		}

		protected override void PopulateRequest(GetGlobalLeaderboardReq request)
		{
			request.start = start;
			request.count = count;
		}

		protected override void HandleResponse(GetGlobalLeaderboardResp response)
		{
			if (responseHandler != null)
			{
				responseHandler(response);
			}
		}
	}
}
