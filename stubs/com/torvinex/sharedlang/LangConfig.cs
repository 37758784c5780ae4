// Stand-in for the maker's shared translation config (com.torvinex.sharedlang): the translation
// set that the config store delivers: its texts, with the app versions it suits.
namespace com.torvinex.sharedlang
{
	public class LangConfig
	{
		public string minimumClientVersion;
		public string maximumClientVersion;
		public Translation[] translations;
	}
}
