using System;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;

/// <summary>
/// Profile part for the upgrades of the player's own items (nitro, magnet and the like), and for reading upgrade levels out of a list of upgrade items.
/// </summary>
public class PlayerItemUpgrades : IProfileComponent
{
	private readonly PlayerProfile profile;

	public PlayerItemUpgrades(PlayerProfile profile)
	{
		this.profile = profile;
	}

	/// <summary>
	/// None is the name the garage screens use for a result that passed.
	/// </summary>
	public enum UnlockUpgradeResult
	{
		Success,
		None = Success,
		Error_NotOwned,
		Error_CantAffordUnlock,
	}

	/// <summary>
	/// None is the name the garage screens use for a result that passed.
	/// </summary>
	public enum UpgradeResult
	{
		Success,
		None = Success,
		Error_CantAffordUpgrade,
		Error_MaxLevelReached,
	}

	/// <summary>
	/// A club effect the player holds; Effect is a ClubEffectType value.
	/// </summary>
	public class ClubEffect
	{
		public int Effect;
	}

	public static int GetUpgradeLevel(com.torvinex.pangolin.model.UpgradeItem[] upgrades, UpgradeType type)
	{
		throw new NotImplementedException();
	}

	public static bool IsUpgradeUnlocked(com.torvinex.pangolin.model.UpgradeItem[] upgrades, UpgradeType type)
	{
		throw new NotImplementedException();
	}

	public int GetUpgradeLevel(UpgradeType type)
	{
		throw new NotImplementedException();
	}

	public bool IsUpgradeUnlocked(UpgradeType type)
	{
		throw new NotImplementedException();
	}

	public int GetUpgradeMaxLevel(PlayerUpgrades upgradeSet, UpgradeType type)
	{
		throw new NotImplementedException();
	}

	public Resource GetUpgradeCost(PlayerUpgrades upgradeSet, UpgradeType type)
	{
		throw new NotImplementedException();
	}

	public UnlockUpgradeResult UnlockUpgrade(PlayerUpgrades upgradeSet, UpgradeType type, OpTypes op)
	{
		throw new NotImplementedException();
	}

	public UpgradeResult Upgrade(PlayerUpgrades upgradeSet, UpgradeType type, OpTypes op)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// The club effect with this tag, or null if the player has none.
	/// </summary>
	public ClubEffect GetClubEffect(string tag)
	{
		throw new NotImplementedException();
	}

	public void PopulateFromTO(UserProfileTO userProfile)
	{
		throw new NotImplementedException();
	}

	public void PopulateToTO(UserProfileTO userProfile)
	{
		throw new NotImplementedException();
	}

	public void Dispose()
	{
		throw new NotImplementedException();
	}
}
