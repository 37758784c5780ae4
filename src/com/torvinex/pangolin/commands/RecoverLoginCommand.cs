namespace com.torvinex.pangolin.commands
{
	/// <summary>
	/// Trades a recovery code for the cinta of the account it belongs to (sent through the user
	/// service). RecoveredCinta stays empty when the recovery fails.
	/// </summary>
	public class RecoverLoginCommand : AbstractGameServiceRpc<RecoverLoginReq, RecoverLoginResp>
	{
		private readonly string recoveryCode;

		public RecoverLoginCommand()
		{
		}

		public RecoverLoginCommand(string recoveryCode)
		{
			this.recoveryCode = recoveryCode;
		}

		public string RecoveredCinta { get; private set; }

		public override string RpcName
		{
			get { return "RECOVER_LOGIN"; }
		}

		protected override void PopulateRequest(RecoverLoginReq request)
		{
			request.recoveryCode = recoveryCode;
		}

		protected override void HandleResponse(RecoverLoginResp response)
		{
			RecoveredCinta = response.cinta;
		}
	}
}
