using System;
using System.Collections.Generic;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;

/// <summary>
/// Profile part that counts the chest items the player has consumed.
/// </summary>
public class PlayerRewardCounter : IProfileComponent
{
	private readonly PlayerProfile profile;
	private readonly Dictionary<string, int> chestItemsConsumed = new Dictionary<string, int>();

	public PlayerRewardCounter(PlayerProfile profile)
	{
		this.profile = profile;
	}

	/// <summary>
	/// 0 for a chest never consumed.
	/// </summary>
	public int GetNumberOfChestItemsConsumed(ChestTemplate chest)
	{
		int count;
		return chest != null && chestItemsConsumed.TryGetValue(chest.id, out count) ? count : 0;
	}

	/// <summary>
	/// A gacha chest holds a set number of items (its rewards' quantities), so it can be consumed
	/// while fewer than that have been; any other chest can always be.
	/// </summary>
	public bool CanConsumeChest(ChestTemplate chest)
	{
		if (chest == null || chest.ChestType != ChestType.Gacha)
		{
			return true;
		}
		return GetNumberOfChestItemsConsumed(chest) < chest.GetTotalBoxItems();
	}

	public void PopulateFromTO(UserProfileTO userProfile)
	{
		chestItemsConsumed.Clear();
		foreach (ChestItemsConsumedTO entry in userProfile.ChestItemsConsumed)
		{
			chestItemsConsumed[entry.ChestId] = entry.Count;
		}
	}

	public void PopulateToTO(UserProfileTO userProfile)
	{
		var entries = new List<ChestItemsConsumedTO>(chestItemsConsumed.Count);
		foreach (var pair in chestItemsConsumed)
		{
			entries.Add(new ChestItemsConsumedTO {ChestId = pair.Key, Count = pair.Value});
		}
		userProfile.ChestItemsConsumed = entries.ToArray();
	}

	public void Dispose()
	{
	}
}
