namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A reward that unlocks the vault.
	/// </summary>
	public interface IVaultUnlockReward
	{
	}
}
