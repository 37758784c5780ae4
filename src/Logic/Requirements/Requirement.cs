using com.torvinex.pangolin.config;

namespace Logic.Requirements
{
	/// <summary>
	/// Base of the requirement entries that config attaches to shop items, feature flags,
	/// notifications, vaults and onboarding flows. Each kind decides for itself whether a profile
	/// meets it.
	/// </summary>
	public class Requirement : IRequirementEvaluator
	{
		public virtual bool IsValid(IPlayerProfile profile, ShopItemTemplate shopItem)
		{
			throw new System.NotImplementedException();
		}
	}
}
