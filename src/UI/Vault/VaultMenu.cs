using System;
using System.Collections;
using com.torvinex.pangolin.events;

namespace UI.Vault
{
	/// <summary>
	/// The vault menu: the vault's fill, its unlock and its rewards.
	/// </summary>
	public class VaultMenu : BaseDialog
	{
		/// <summary>
		/// Opens the vault menu in the display mode.
		/// </summary>
		public static VaultMenu OpenVaultMenu(VaultDisplayMode displayMode)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Shows the profile's vault in the display mode.
		/// </summary>
		public void Setup(PlayerProfile profile, VaultDisplayMode displayMode)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Plays the unlock of the vault and shows its rewards, as a coroutine.
		/// </summary>
		public IEnumerator VaultUnlockSequence(VaultUnlockEvent vaultUnlockEvent, int playerLevelAtTimeOfReward)
		{
			throw new NotImplementedException();
		}
	}
}
