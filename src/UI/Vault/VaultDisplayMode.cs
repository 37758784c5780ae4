using com.torvinex.pangolin.config;

namespace UI.Vault
{
	public enum VaultDisplayMode
	{
		Normal,
		NowOpenable,
		NowFilled,
		FilledRetrigger,
		Started,
		/// <summary>
		/// Auto picks one of the other modes from the vault's current state.
		/// </summary>
		Auto	// should choose one on its own, depends on current vault state
	}
}
