// Stand-in for the maker's network library's VersionInfoTO (com.torvinex.network.proto): the
// server's news of a newer app version, with the store addresses to get it.
using raksha;

namespace com.torvinex.network.proto
{
	public class VersionInfoTO : ProtoItem
	{
		public string appleUpgradeUrl;
		public string androidUpgradeUrl;
	}
}
