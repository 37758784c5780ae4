using raksha;

namespace com.torvinex.pangolin.commands
{
	/// <summary>
	/// Tells the server that the client has taken the restored profile it was sent, so it stops
	/// asking for the restore.
	/// </summary>
	public class CompleteRestoreAuditCommand : AbstractGameServiceRpc<CompleteRestoreAudit, ProtoItem>
	{
		private string gameConfigVersion;

		private string langConfigVersion;

		public CompleteRestoreAuditCommand()
		{
		}

		public override string RpcName
		{
			get { return "COMPLETE_RESTORE_AUDIT"; }
		}

		/// <summary>
		/// Stamps the current game and lang config versions on this request.
		/// </summary>
		public void SetCurrentConfig()
		{
			gameConfigVersion = GameConfigHandler.Instance.Version;
			langConfigVersion = LangConfigHandler.Instance.Version;
		}

		protected override void PopulateRequest(CompleteRestoreAudit request)
		{
			request.gameConfigVersion = gameConfigVersion;
			request.langConfigVersion = langConfigVersion;
		}

		protected override void HandleResponse(ProtoItem response)
		{
		}
	}
}
