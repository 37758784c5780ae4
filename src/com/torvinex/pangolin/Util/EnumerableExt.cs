/*
 * Small collection helpers: fetch or create a dictionary value, read an array with the index
 * clamped to its ends, and replace a matching array element in place or append the item when there
 * is none.
 */
using System;
using System.Collections.Generic;
using TorviNex.Linq;

namespace com.torvinex.pangolin.util {
	public static class EnumerableExt
	{
		public static V Ensure<K, V>(this IDictionary<K, V> dict, K key) where V : new()
		{
			V value;
			if (!dict.TryGetValue(key, out value))
				dict[key] = value = new V();
			return value;
		}

		public static T ElementAtClamped<T>(this T[] array, int index)
		{
			if (array == null || array.Length == 0)
				return default(T);
			// Out-of-range indices are clamped: on a 4-element array, index -3 gives element 0 and
			// index 9 gives element 3. A null or empty array gives default.
			if (index < 0)
				return array[0];
			if (index >= array.Length)
				return array[array.Length - 1];

			return array[index];
		}

		public static void ReplaceOrAdd<T>(ref T[] array, T item)
		{
			int index = Array.IndexOf(array, item);
			// AddToArray takes the array by ref, so the caller's variable ends up holding the
			// enlarged array.
			if (index == -1)
				ArrayExtensions.AddToArray(ref array, item);
			else
				array[index] = item;
		}

		public static void ReplaceOrAdd<T>(ref T[] array, T item, Predicate<T> match)
		{
			int index = Array.FindIndex(array, match);
			if (index == -1)
				ArrayExtensions.AddToArray(ref array, item);
			else
				array[index] = item;
		}
	}
}
