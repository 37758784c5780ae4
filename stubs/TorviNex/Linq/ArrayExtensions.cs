// Stand-in for the maker's shared library's array helpers (TorviNex.Linq).
using System;

namespace TorviNex.Linq
{
	public static class ArrayExtensions
	{
		/// <summary>Grows the array by one and puts the item last; a null array becomes a new one.</summary>
		public static void AddToArray<T>(ref T[] array, T item)
		{
			if (array == null)
			{
				array = new T[] { item };
				return;
			}
			Array.Resize(ref array, array.Length + 1);
			array[array.Length - 1] = item;
		}

		/// <summary>The first item that matches, or default when none does (or the array is null).</summary>
		public static T Find<T>(this T[] array, Predicate<T> match)
		{
			if (array == null)
			{
				return default(T);
			}
			return Array.Find(array, match);
		}

		/// <summary>The items that match, in order; an empty array when none does (or the array is null).</summary>
		public static T[] FindAll<T>(this T[] array, Predicate<T> match)
		{
			if (array == null)
			{
				return new T[0];
			}
			return Array.FindAll(array, match);
		}

		/// <summary>Whether any item matches; false for a null array.</summary>
		public static bool Exists<T>(this T[] array, Predicate<T> match)
		{
			return array != null && Array.Exists(array, match);
		}

		/// <summary>The index of the first item equal to the given one, or -1.</summary>
		public static int IndexOf<T>(this T[] array, T item)
		{
			if (array == null)
			{
				return -1;
			}
			return Array.IndexOf(array, item);
		}

		public static bool Contains<T>(this T[] array, T item)
		{
			return IndexOf(array, item) >= 0;
		}
	}
}
