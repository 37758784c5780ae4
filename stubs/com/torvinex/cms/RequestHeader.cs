// Stand-in for the maker's CMS library's RequestHeader (com.torvinex.cms): the header of one CMS request.
using raksha;

namespace com.torvinex.cms
{
	public class RequestHeader : ProtoItem
	{
	}
}
