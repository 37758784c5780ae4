using com.torvinex.rpc;

namespace com.torvinex.pangolin.commands
{
	/// <summary>
	/// Trades a recovery code for the cinta of the account it belongs to (sent through the user
	/// service, issue 6). RecoveredCinta stays empty when the recovery fails.
	/// </summary>
	public class RecoverLoginCommand : IAuditCommand
	{
		private readonly string recoveryCode;

		public RecoverLoginCommand(string recoveryCode)
		{
			this.recoveryCode = recoveryCode;
		}

		public CallStatus CallStatus { get; private set; }

		public string RecoveredCinta { get; private set; }
	}
}
