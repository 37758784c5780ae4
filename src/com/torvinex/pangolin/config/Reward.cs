using Newtonsoft.Json;

namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A reward entry of a chest, a shop item or a vault. Each kind of reward is a subclass; the As...
	/// methods return the reward when it is of that kind. Read and written with its kind named in
	/// "$type" (see SubclassJsonConverter).
	/// </summary>
	[JsonConverter(typeof(SubclassJsonConverter))]
	public class Reward : IRewardProxy
	{
		public string Id;
		/// <summary>
		/// The raw sub type, compared with RewardSubType values.
		/// </summary>
		public int RewardType;
		public int quantity;
		public string chest_id;
		/// <summary>
		/// The chest named by chest_id.
		/// </summary>
		public ChestTemplate chest;

		public int Quantity
		{
			get { return this.quantity; }
		}

		public ICurrencyReward AsCurrencyReward()
		{
			return this as ICurrencyReward;
		}

		public SkinReward AsSkinReward()
		{
			return this as SkinReward;
		}

		public PlayerBuffReward AsPlayerBuffReward()
		{
			return this as PlayerBuffReward;
		}

		public DroneReward AsDroneReward()
		{
			return this as DroneReward;
		}

		public StatReward AsStatReward()
		{
			return this as StatReward;
		}

		public VehicleBodyReward AsVehicleBodyReward()
		{
			return this as VehicleBodyReward;
		}

		public IVaultUnlockReward AsVaultUnlockReward()
		{
			return this as IVaultUnlockReward;
		}

		public ISubscriptionReward AsSubscriptionReward()
		{
			return this as ISubscriptionReward;
		}

		/// <summary>
		/// The analytics item group: the name of the reward's kind (RewardUtil.RewardType).
		/// </summary>
		public virtual string GetRewardItemGroup()
		{
			return RewardUtil.GetRewardType(this).ToString();
		}
	}
}
