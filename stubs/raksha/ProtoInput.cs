// Stand-in for the maker's config store's ProtoInput (raksha): reads an item from its bytes (JSON here).
using Raksha;

namespace raksha
{
	public static class ProtoInput
	{
		public static T FromBytes<T>(byte[] bytes, RakshaRoot root)
		{
			return (T)ProtoFormat.Deserialize(bytes, typeof(T));
		}
	}
}
