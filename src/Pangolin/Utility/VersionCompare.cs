using System;
using System.Collections.Generic;

namespace Pangolin.Utility
{
	/// <summary>
	/// Reads dotted version strings such as "1.43.1.6360" and orders them field by field.
	/// </summary>
	public static class VersionCompare
	{
		/// <summary>
		/// Splits the version at each dot into numbers. A field that is not a number reads as 0, and
		/// a null or empty version gives no fields.
		/// </summary>
		public static int[] ParseVersion(string version)
		{
			if (string.IsNullOrEmpty(version))
			{
				return new int[0];
			}

			var parts = version.Split('.');
			var result = new List<int>(parts.Length);
			foreach (var part in parts)
			{
				int value;
				result.Add(int.TryParse(part.Trim(), out value) ? value : 0);
			}

			return result.ToArray();
		}

		/// <summary>
		/// Negative when a is older than b, zero when they match, positive when a is newer. A field
		/// missing from the shorter version counts as 0, so "1.2" equals "1.2.0".
		/// </summary>
		public static int Compare(string a, string b)
		{
			var first = ParseVersion(a);
			var second = ParseVersion(b);
			var length = Math.Max(first.Length, second.Length);
			for (int i = 0; i < length; i++)
			{
				var x = i < first.Length ? first[i] : 0;
				var y = i < second.Length ? second[i] : 0;
				if (x != y)
				{
					return x < y ? -1 : 1;
				}
			}

			return 0;
		}
	}
}
