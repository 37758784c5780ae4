// Stand-in for the maker's config store's Unity side (RakshaUnity): reads the baked config that
// ships with the game as a resource.
using UnityEngine;

namespace RakshaUnity
{
	public static class BakedResources
	{
		/// <summary>The bytes of the text resource at the path (under the game's Resources), or null.</summary>
		public static byte[] Load(string path)
		{
			TextAsset asset = Resources.Load<TextAsset>(path);
			return asset == null ? null : asset.bytes;
		}
	}
}
