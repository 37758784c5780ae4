namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A reward of a player buff.
	/// </summary>
	public class PlayerBuffReward : Reward
	{
		public PlayerBuffTemplate item;

		/// <summary>
		/// The buff given: the item of this reward.
		/// </summary>
		public PlayerBuffTemplate PlayerBuff
		{
			get { return this.item; }
		}
	}
}
