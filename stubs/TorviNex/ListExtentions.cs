// Stand-in for the maker's shared library ListExtentions (TorviNex; the spelling is the maker's):
// list helpers.
using System.Collections.Generic;

namespace TorviNex
{
	public static class ListExtentions
	{
		/// <summary>Puts the items in a random order, in place (Fisher-Yates, on the engine's
		/// random numbers).</summary>
		public static void Shuffle<T>(this IList<T> list)
		{
			if (list == null)
			{
				return;
			}
			for (int i = list.Count - 1; i > 0; i--)
			{
				int j = UnityEngine.Random.Range(0, i + 1);
				T swap = list[i];
				list[i] = list[j];
				list[j] = swap;
			}
		}
	}
}
