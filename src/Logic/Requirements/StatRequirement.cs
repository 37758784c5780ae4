using com.torvinex.pangolin.config;

namespace Logic.Requirements
{
	/// <summary>
	/// A requirement met when the profile's stat passes the condition.
	/// </summary>
	public class StatRequirement : Requirement
	{
		public StatCondition StatCondition;

		public override bool IsValid(IPlayerProfile profile, ShopItemTemplate shopItem)
		{
			return profile.Stats.CheckCondition(StatCondition);
		}
	}
}
