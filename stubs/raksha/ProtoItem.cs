// Stand-in for the maker's config store's ProtoItem (raksha): the base of every stored or sent
// item; items are read from and written as JSON here (see Raksha.ProtoFormat).
using Raksha;

namespace raksha
{
	public class ProtoItem
	{
		/// <summary>A copy that shares nothing with this item (written out and read back).</summary>
		public object DeepCopy()
		{
			return ProtoFormat.Deserialize(ProtoFormat.Serialize(this), GetType());
		}

		/// <summary>Reads an item of type T from its bytes; the root is not needed by the JSON format.</summary>
		public static T FromBytes<T>(byte[] bytes, RakshaRoot root)
		{
			return (T)ProtoFormat.Deserialize(bytes, typeof(T));
		}
	}
}
