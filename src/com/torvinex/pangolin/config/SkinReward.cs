namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A reward of a vehicle skin, named by Skin_id or, for older data, by OldSkinId.
	/// </summary>
	public class SkinReward : Reward
	{
		public uint? Skin_id;
		public string OldSkinId;
	}
}
