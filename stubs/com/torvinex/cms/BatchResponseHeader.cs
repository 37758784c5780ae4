// Stand-in for the maker's CMS library's BatchResponseHeader (com.torvinex.cms): the header of a batch of CMS responses.
using raksha;

namespace com.torvinex.cms
{
	public class BatchResponseHeader : ProtoItem
	{
	}
}
