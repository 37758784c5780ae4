using com.torvinex.pangolin.config;
using Newtonsoft.Json;

namespace Logic.Requirements
{
	/// <summary>
	/// Base of the requirement entries that config attaches to shop items, feature flags,
	/// notifications, vaults and onboarding flows. Each kind decides for itself whether a profile
	/// meets it. Read and written with its kind named in "$type" (see SubclassJsonConverter).
	/// </summary>
	[JsonConverter(typeof(SubclassJsonConverter))]
	public class Requirement : IRequirementEvaluator
	{
		/// <summary>
		/// An entry of the base kind states no condition, so it is always met.
		/// </summary>
		public virtual bool IsValid(IPlayerProfile profile, ShopItemTemplate shopItem)
		{
			return true;
		}
	}
}
