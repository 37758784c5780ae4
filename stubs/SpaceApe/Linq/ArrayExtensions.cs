// Stand-in for the maker's shared library's array helpers as reached under SpaceApe.Linq: the
// ones of TorviNex.Linq.ArrayExtensions under this name.
using System;

namespace SpaceApe.Linq
{
	public static class ArrayExtensions
	{
		public static T Find<T>(this T[] array, Predicate<T> match)
		{
			return TorviNex.Linq.ArrayExtensions.Find(array, match);
		}

		public static T[] FindAll<T>(this T[] array, Predicate<T> match)
		{
			return TorviNex.Linq.ArrayExtensions.FindAll(array, match);
		}

		public static bool Contains<T>(this T[] array, T item)
		{
			return TorviNex.Linq.ArrayExtensions.Contains(array, item);
		}
	}
}
