// Stand-in for the maker's CMS library's ResponseHeader (com.torvinex.cms): the header of one CMS response.
using raksha;

namespace com.torvinex.cms
{
	public class ResponseHeader : ProtoItem
	{
	}
}
