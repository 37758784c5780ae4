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
	}
}
