namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A player level and the scales it applies to rewards.
	/// </summary>
	public class PlayerLevelTemplate
	{
		public int Level;
		/// <summary>
		/// The XP total at which a player reaches this level.
		/// </summary>
		public int XpRequired;
		public float RewardScaleSoftCurrency1;
		public float RewardScalePremium;
		public float RewardScaleXp;
		public float RewardScaleEventCurrency1;
	}
}
