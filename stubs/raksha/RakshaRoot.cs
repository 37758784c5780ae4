// Stand-in for the maker's config store's RakshaRoot (raksha): a store of named items' bytes,
// kept in memory.
using System.Collections.Generic;

namespace raksha
{
	public class RakshaRoot
	{
		readonly Dictionary<string, byte[]> items = new Dictionary<string, byte[]>();

		public RakshaRoot()
		{
		}

		/// <summary>Keeps the bytes under the name, replacing what was there.</summary>
		public void Store(string name, byte[] bytes)
		{
			this.items[name] = bytes;
		}

		/// <summary>The bytes kept under the name, or null.</summary>
		public byte[] Fetch(string name)
		{
			byte[] bytes;
			return this.items.TryGetValue(name, out bytes) ? bytes : null;
		}
	}
}
