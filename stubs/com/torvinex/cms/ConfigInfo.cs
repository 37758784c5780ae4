// Stand-in for the maker's CMS library's ConfigInfo (com.torvinex.cms): a config's type (the
// name of its handle) and version.
namespace com.torvinex.cms
{
	public class ConfigInfo
	{
		public string type;
		public string version;
	}
}
