using System;
using System.Collections.Generic;
using TorviNex.Linq;

namespace com.torvinex.pangolin.util
{
	public static class ArrayRandom
	{
		/// <summary>Select an element from the list depending on its probability weighting - must have at least one element</summary>
		public static T SelectWeighted<T>(IEnumerable<T> items, Func<T, float> getWeighting) where T : class
		{
			T selected = null;
			float weighting = 0f;
			foreach (T item in items)
				weighting += getWeighting(item);
			// Range(0, total) can return the total itself, which is why the comparison is <=. A
			// zero-weight item can still be picked if the roll is exactly 0.
			float randomResult = UnityEngine.Random.Range(0f, weighting);
			weighting = 0f;
			foreach (T item in items)
			{
				weighting += getWeighting(item);
				if (randomResult <= weighting)
				{
					selected = item;
					break;
				}
			}

			// Returns null if nothing qualifies.
			return selected;
		}

		/// <summary>Select an element from the list for elements that match the predicate depending on its probability weighting - must have at least one element that matches the predicate</summary>
		public static T SelectWeighted<T>(IEnumerable<T> items, Func<T, float> getWeighting, Predicate<T> pred) where T : class
		{
			T selected = null;
			float weighting = 0f;
			foreach (T item in items)
			{
				if (!pred(item))
					continue;
				weighting += getWeighting(item);
			}

			float randomResult = UnityEngine.Random.Range(0f, weighting);
			weighting = 0f;
			foreach (T item in items)
			{
				if (!pred(item))
					continue;
				weighting += getWeighting(item);
				if (randomResult <= weighting)
				{
					selected = item;
					break;
				}
			}

			return selected;
		}

		/// <summary>Select an element from a collection for elements that match the predicate depending on its probability weighting</summary>
		public static T SelectWeighted<T>(int length, Func<int, float> getWeighting, Func<int, T> getItem, Predicate<T> pred = null) where T : class
		{
			T selected = null;
			float weighting = 0f;
			for (int i = 0; i < length; ++i)
			{
				if (pred != null && !pred(getItem(i)))
					continue;
				weighting += getWeighting(i);
			}

			float randomResult = UnityEngine.Random.Range(0f, weighting);
			weighting = 0f;
			for (int i = 0; i < length; ++i)
			{
				if (pred != null && !pred(getItem(i)))
					continue;
				weighting += getWeighting(i);
				if (randomResult <= weighting)
				{
					selected = getItem(i);
					break;
				}
			}

			return selected;
		}

		/// <summary>
		/// Counts the matches, then returns the match at a random position among them, so each
		/// match is equally likely without building a list. Returns default when none match.
		/// </summary>
		public static T GetRandomElement<T>(this IList<T> list, Predicate<T> valid)
		{
			int validCount = 0;
			foreach (T element in list)
			{
				if (valid(element))
				{
					++validCount;
				}
			}

			if (validCount > 0)
			{
				int randomIndex = UnityEngine.Random.Range(0, validCount);
				validCount = 0;
				foreach (T element in list)
				{
					if (valid(element))
					{
						if (randomIndex == validCount++)
						{
							return element;
						}
					}
				}
			}

			return default(T);
		}

		/// <summary>Gets a random element, returns default if empty.</summary>
		public static T GetRandomElement<T>(this IList<T> elements)
		{
			if (elements.Count == 0)
			{
				return default(T);
			}

			if (elements.Count == 1)
			{
				return elements[0];
			}

			// The int overload of Range excludes its maximum, so every index is valid.
			return elements[UnityEngine.Random.Range(0, elements.Count)];
		}
	}
}
