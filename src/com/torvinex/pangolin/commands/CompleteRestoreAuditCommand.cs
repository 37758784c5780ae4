using System;
using com.torvinex.rpc;

namespace com.torvinex.pangolin.commands
{
	/// <summary>
	/// Tells the server that the client has taken the restored profile it was sent (issue 6).
	/// </summary>
	public class CompleteRestoreAuditCommand : IAuditCommand
	{
		public CompleteRestoreAuditCommand()
		{
		}

		public CallStatus CallStatus { get; private set; }

		/// <summary>
		/// Stamps the current game and lang config versions on this request.
		/// </summary>
		public void SetCurrentConfig()
		{
			throw new NotImplementedException();
		}
	}
}
