using com.torvinex.sharedlang;

namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A chest of rewards.
	/// </summary>
	public class ChestTemplate : IRewardsSourceInfo
	{
		public string id;
		public ChestType chestType;
		/// <summary>
		/// Path of the dialog prefab that shows its rewards; empty means the default dialog.
		/// </summary>
		public string PrefabResource { get; set; }
		/// <summary>
		/// Sprite path.
		/// </summary>
		public string Icon;
		/// <summary>
		/// Sprite path of the value splash; takes priority over Icon.
		/// </summary>
		public string ChestValueSprite;
		/// <summary>
		/// Value shown on the splash (a percentage).
		/// </summary>
		public int ChestValueAmount;
		/// <summary>
		/// Text of the value splash.
		/// </summary>
		public Translation ChestValueTranslation;
		public Reward[] Rewards;

		public ChestType ChestType
		{
			get { return this.chestType; }
		}

		/// <summary>
		/// The rewards of the chest; none when the list is not set.
		/// </summary>
		public Reward[] GetRewards()
		{
			return this.Rewards ?? new Reward[0];
		}
	}
}
