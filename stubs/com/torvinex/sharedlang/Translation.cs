// Stand-in for the maker's shared translation entry (com.torvinex.sharedlang): one text of the
// translation config, named by its id.
namespace com.torvinex.sharedlang
{
	public class Translation
	{
		public string id;
	}
}
