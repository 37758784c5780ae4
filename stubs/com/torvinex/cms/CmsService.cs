// Stand-in for the maker's CMS library's CmsService (com.torvinex.cms): the base of the service
// through which a game fetches new config from the server.
using com.torvinex.rpc;

namespace com.torvinex.cms
{
	public abstract class CmsService : AbstractRpcService<BatchRequestHeader, BatchResponseHeader, RequestHeader, ResponseHeader>
	{
		protected CmsService()
			: base("cms")
		{
		}

		/// <summary>Asks which of the given configs the server has in a newer version, with their data.</summary>
		internal RpcCall SendFetch(CmsFetchCommand command)
		{
			return Send(command, null);
		}
	}
}
