// Stand-in for the maker's RPC library's AbstractRpcService (com.torvinex.rpc): the base of a
// service that sends its commands in batches, with its own request and response headers.
namespace com.torvinex.rpc
{
	public abstract class AbstractRpcService<TBatchRequestHeader, TBatchResponseHeader, TRequestHeader, TResponseHeader> : RpcService
	{
		protected AbstractRpcService(string name)
			: base(name)
		{
		}

		/// <summary>The logger of the calls of every service with these headers.</summary>
		public static NetworkLogger NetworkLogger;
	}
}
