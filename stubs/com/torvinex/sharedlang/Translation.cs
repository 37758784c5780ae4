// Stand-in for the maker's shared translation entry (com.torvinex.sharedlang): one text of the
// translation config: the English text of its id.
namespace com.torvinex.sharedlang
{
	public class Translation
	{
		public string id;
		public string text;
	}
}
