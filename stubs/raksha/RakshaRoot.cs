// Stand-in for the maker's config store's RakshaRoot (raksha): a store of named items' bytes,
// kept in memory, or in files of a folder for a root that outlives the run.
using System;
using System.Collections.Generic;
using System.IO;

namespace raksha
{
	public class RakshaRoot
	{
		readonly Dictionary<string, byte[]> items = new Dictionary<string, byte[]>();
		readonly Func<string> folder;

		/// <summary>A root kept in memory.</summary>
		public RakshaRoot()
		{
		}

		/// <summary>A root kept in files, one an item, in the folder that the function names when asked.</summary>
		public RakshaRoot(Func<string> folder)
		{
			this.folder = folder;
		}

		/// <summary>Keeps the bytes under the name, replacing what was there.</summary>
		public void Store(string name, byte[] bytes)
		{
			if (this.folder == null)
			{
				this.items[name] = bytes;
				return;
			}
			string directory = this.folder();
			Directory.CreateDirectory(directory);
			File.WriteAllBytes(Path.Combine(directory, name), bytes);
		}

		/// <summary>The bytes kept under the name, or null.</summary>
		public byte[] Fetch(string name)
		{
			if (this.folder == null)
			{
				byte[] bytes;
				return this.items.TryGetValue(name, out bytes) ? bytes : null;
			}
			string path = Path.Combine(this.folder(), name);
			return File.Exists(path) ? File.ReadAllBytes(path) : null;
		}
	}
}
