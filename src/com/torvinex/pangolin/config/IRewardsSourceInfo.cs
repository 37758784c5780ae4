namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// Where a set of rewards comes from (a chest or a holiday), as the reward dialogs show it.
	/// </summary>
	public interface IRewardsSourceInfo
	{
		/// <summary>
		/// Path of the dialog prefab that shows the rewards; empty means the default dialog.
		/// </summary>
		string PrefabResource { get; }
		ChestType ChestType { get; }
	}
}
