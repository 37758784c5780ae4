namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A player level and the scales it applies to rewards.
	/// </summary>
	public class PlayerLevelTemplate
	{
		public int Level;
		public float RewardScaleSoftCurrency1;
		public float RewardScalePremium;
		public float RewardScaleXp;
		public float RewardScaleEventCurrency1;
	}
}
