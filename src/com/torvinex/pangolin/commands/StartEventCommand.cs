using System;
using com.torvinex.rpc;

namespace com.torvinex.pangolin.commands
{
	/// <summary>
	/// Starts an event on the server; the answer goes to the response handler (issue 6).
	/// </summary>
	public class StartEventCommand : IAuditCommand
	{
		private readonly string eventId;

		private readonly Action<StartEventResp> responseHandler;

		public StartEventCommand(string eventId, Action<StartEventResp> responseHandler)
		{
			this.eventId = eventId;
			this.responseHandler = responseHandler;
		}

		public CallStatus CallStatus { get; private set; }
	}
}
