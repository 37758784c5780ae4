using System.Collections.Generic;
using com.torvinex.pangolin.config;

namespace Logic.Requirements
{
	/// <summary>
	/// Checks requirement entries against a profile. A missing requirement, or a missing list of
	/// them, is always met.
	/// </summary>
	public static class Requirements
	{
		public static bool IsValid(Requirement requirement, IPlayerProfile profile, ShopItemTemplate shopItem = null)
		{
			if (requirement == null)
			{
				return true;
			}

			return requirement.IsValid(profile, shopItem);
		}

		/// <summary>
		/// True only when every requirement in the list is met.
		/// </summary>
		public static bool AreValid(IEnumerable<Requirement> requirements, IPlayerProfile profile, ShopItemTemplate shopItem = null)
		{
			if (requirements == null)
			{
				return true;
			}

			foreach (var requirement in requirements)
			{
				if (!IsValid(requirement, profile, shopItem))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Adds to results each requirement of the list that is a T, in list order.
		/// </summary>
		public static void FindAllRequirementsOfType<T>(IEnumerable<Requirement> requirements, List<T> results) where T : Requirement
		{
			if (requirements == null)
			{
				return;
			}

			foreach (var requirement in requirements)
			{
				var match = requirement as T;
				if (match != null)
				{
					results.Add(match);
				}
			}
		}
	}
}
