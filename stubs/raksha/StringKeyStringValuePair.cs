// Stand-in for the maker's config store's StringKeyStringValuePair (raksha): a stored string pair.
namespace raksha
{
	public class StringKeyStringValuePair : ProtoItem
	{
		public string key;
		public string value;
	}
}
