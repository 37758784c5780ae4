// Stand-in for the maker's CMS library's ConfigLoader (com.torvinex.cms): a config fetched from
// the server, waiting to be applied: what the client had and what the server has.
namespace com.torvinex.cms
{
	public class ConfigLoader
	{
		public ConfigInfo ClientInfo;
		public ConfigInfo ServerInfo;
	}
}
