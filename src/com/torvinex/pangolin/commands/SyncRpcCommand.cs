using raksha;

namespace com.torvinex.pangolin.commands
{
	/// <summary>
	/// The first call after login: gets the server's profile, league room and granted rewards.
	/// Response stays null until the server has answered.
	/// </summary>
	public class SyncRpcCommand : AbstractGameServiceRpc<ProtoItem, SyncResp>
	{
		public SyncRpcCommand()
		{
		}

		public SyncResp Response { get; private set; }

		public override string RpcName
		{
			get { return "SYNC"; }
		}

		protected override void PopulateRequest(ProtoItem request)
		{
		}

		protected override void HandleResponse(SyncResp response)
		{
			Response = response;
		}
	}
}
