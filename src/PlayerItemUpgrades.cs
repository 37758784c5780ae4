using System;
using System.Collections.Generic;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;
using ConfigUpgradeItem = com.torvinex.pangolin.config.UpgradeItem;

/// <summary>
/// Profile part for the upgrades of the player's own items (nitro, magnet and the like), and for reading upgrade levels out of a list of upgrade items.
/// </summary>
public class PlayerItemUpgrades : IProfileComponent
{
	private readonly PlayerProfile profile;
	// One entry per unlocked upgrade; a missing entry means not unlocked.
	private readonly List<com.torvinex.pangolin.model.UpgradeItem> upgrades = new List<com.torvinex.pangolin.model.UpgradeItem>();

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
		Error_AlreadyUnlocked,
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
		Error_NotUnlocked,
	}

	/// <summary>
	/// A club effect the player holds; Effect is a ClubEffectType value.
	/// </summary>
	public class ClubEffect
	{
		public int Effect;
	}

	/// <summary>
	/// The level of the upgrade in the list; 0 when it is not unlocked.
	/// </summary>
	public static int GetUpgradeLevel(com.torvinex.pangolin.model.UpgradeItem[] upgrades, UpgradeType type)
	{
		var item = Find(upgrades, type);
		return item != null ? item.level : 0;
	}

	public static bool IsUpgradeUnlocked(com.torvinex.pangolin.model.UpgradeItem[] upgrades, UpgradeType type)
	{
		return Find(upgrades, type) != null;
	}

	public int GetUpgradeLevel(UpgradeType type)
	{
		var item = Find(upgrades, type);
		return item != null ? item.level : 0;
	}

	public bool IsUpgradeUnlocked(UpgradeType type)
	{
		return Find(upgrades, type) != null;
	}

	/// <summary>
	/// The config's max level of the option; 0 when the set offers no such upgrade.
	/// </summary>
	public int GetUpgradeMaxLevel(PlayerUpgrades upgradeSet, UpgradeType type)
	{
		ConfigUpgradeItem option = FindOption(upgradeSet, type);
		return option != null ? option.maxLevel : 0;
	}

	/// <summary>
	/// The cost of the next level: levelCost is indexed by the current level. Null when the set
	/// offers no such upgrade or lists no cost for that level.
	/// </summary>
	public Resource GetUpgradeCost(PlayerUpgrades upgradeSet, UpgradeType type)
	{
		ConfigUpgradeItem option = FindOption(upgradeSet, type);
		int level = GetUpgradeLevel(type);
		if (option == null || option.levelCost == null || level >= option.levelCost.Length)
		{
			return null;
		}
		return option.levelCost[level];
	}

	/// <summary>
	/// Error_NotOwned when the set offers no such upgrade. A free upgrade (null unlock cost) needs
	/// no funds. A Fake op only answers whether the unlock could be done now.
	/// </summary>
	public UnlockUpgradeResult UnlockUpgrade(PlayerUpgrades upgradeSet, UpgradeType type, OpTypes op)
	{
		ConfigUpgradeItem option = FindOption(upgradeSet, type);
		if (option == null)
		{
			return UnlockUpgradeResult.Error_NotOwned;
		}
		if (Find(upgrades, type) != null)
		{
			return UnlockUpgradeResult.Error_AlreadyUnlocked;
		}

		Resource cost = option.unlockCost;
		if (cost != null && !profile.Resources.CanAfford(cost))
		{
			return UnlockUpgradeResult.Error_CantAffordUnlock;
		}

		if (op == OpTypes.Real)
		{
			if (cost != null)
			{
				profile.Resources.Spend(cost, RewardTerminal.GARAGE);
			}
			// New entries start at level 0 with one star, as the garage's do.
			upgrades.Add(new com.torvinex.pangolin.model.UpgradeItem {level = 0, upgradeType = type, stars = 1});
			profile.MarkDirty();
		}
		return UnlockUpgradeResult.Success;
	}

	private static ConfigUpgradeItem FindOption(PlayerUpgrades upgradeSet, UpgradeType type)
	{
		if (upgradeSet == null || upgradeSet.upgradeOptions == null)
		{
			return null;
		}
		foreach (ConfigUpgradeItem option in upgradeSet.upgradeOptions)
		{
			if (option != null && option.upgradeType == type)
			{
				return option;
			}
		}
		return null;
	}

	private static com.torvinex.pangolin.model.UpgradeItem Find(IEnumerable<com.torvinex.pangolin.model.UpgradeItem> items, UpgradeType type)
	{
		if (items == null)
		{
			return null;
		}
		foreach (var item in items)
		{
			if (item != null && item.upgradeType == type)
			{
				return item;
			}
		}
		return null;
	}

	/// <summary>
	/// Raises an unlocked upgrade one level, paying the level's cost, up to the config's max level.
	/// A Fake op only answers whether the upgrade could be done now.
	/// </summary>
	public UpgradeResult Upgrade(PlayerUpgrades upgradeSet, UpgradeType type, OpTypes op)
	{
		var item = Find(upgrades, type);
		if (item == null || FindOption(upgradeSet, type) == null)
		{
			return UpgradeResult.Error_NotUnlocked;
		}
		Resource cost = GetUpgradeCost(upgradeSet, type);
		if (item.level >= GetUpgradeMaxLevel(upgradeSet, type) || cost == null)
		{
			return UpgradeResult.Error_MaxLevelReached;
		}
		if (!profile.Resources.CanAfford(cost))
		{
			return UpgradeResult.Error_CantAffordUpgrade;
		}

		if (op == OpTypes.Real)
		{
			profile.Resources.Spend(cost, RewardTerminal.GARAGE);
			item.level++;
			profile.MarkDirty();
		}
		return UpgradeResult.Success;
	}

	/// <summary>
	/// The club effect with this tag, or null if the player has none. The profile keeps no club
	/// membership, so the player has none.
	/// </summary>
	public ClubEffect GetClubEffect(string tag)
	{
		return null;
	}

	public void PopulateFromTO(UserProfileTO userProfile)
	{
		upgrades.Clear();
		upgrades.AddRange(userProfile.ItemUpgrades);
	}

	public void PopulateToTO(UserProfileTO userProfile)
	{
		userProfile.ItemUpgrades = upgrades.ToArray();
	}

	public void Dispose()
	{
	}
}
