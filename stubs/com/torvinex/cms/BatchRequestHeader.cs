// Stand-in for the maker's CMS library's BatchRequestHeader (com.torvinex.cms): the header of a batch of CMS requests.
using raksha;

namespace com.torvinex.cms
{
	public class BatchRequestHeader : ProtoItem
	{
	}
}
