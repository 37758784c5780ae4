/*
 * Sends a single event id, fixed at construction, to the server and passes the answer unchanged to
 * an optional callback.
 */
using System;

namespace com.torvinex.pangolin.commands
{
	/// <summary>
	/// Starts an event on the server; the answer goes to the response handler.
	/// </summary>
	public class StartEventCommand : AbstractGameServiceRpc<StartEventReq, StartEventResp>
	{
		private readonly string eventId;

		private readonly Action<StartEventResp> responseHandler;

		/// <summary>
		/// This constructor leaves the event id and handler null, so the request carries no id and
		/// the answer is ignored.
		/// </summary>
		public StartEventCommand()
		{
		}

		public StartEventCommand(string eventId, Action<StartEventResp> responseHandler)
		{
			this.eventId = eventId;
			this.responseHandler = responseHandler;
		}

		public override string RpcName
		{
			get { return "START_EVENT"; }
		}

		protected override void PopulateRequest(StartEventReq request)
		{
			request.eventId = eventId;
		}

		protected override void HandleResponse(StartEventResp response)
		{
			if (responseHandler != null)
			{
				responseHandler(response);
			}
		}
	}
}
