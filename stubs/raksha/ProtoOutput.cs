// Stand-in for the maker's config store's ProtoOutput (raksha): writes an item as bytes (JSON here).
using Raksha;

namespace raksha
{
	public static class ProtoOutput
	{
		public static byte[] ToBytes(object item)
		{
			return ProtoFormat.Serialize(item);
		}
	}
}
