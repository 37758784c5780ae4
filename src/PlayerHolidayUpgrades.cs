/*
 * Holds the holiday upgrade items for the profile: PopulateFromTO replaces the list with the saved
 * items rather than merging, and PopulateToTO writes it back.
 */
using System;
using System.Collections.Generic;
using com.torvinex.pangolin.model;

/// <summary>
/// Profile part for the upgrades bought for holiday races.
/// </summary>
public class PlayerHolidayUpgrades : IProfileComponent
{
	private readonly PlayerProfile profile;
	private readonly List<com.torvinex.pangolin.model.UpgradeItem> upgrades = new List<com.torvinex.pangolin.model.UpgradeItem>();

	public PlayerHolidayUpgrades(PlayerProfile profile)
	{
		this.profile = profile;
	}

	public void PopulateFromTO(UserProfileTO userProfile)
	{
		upgrades.Clear();
		upgrades.AddRange(userProfile.HolidayUpgrades);
	}

	public void PopulateToTO(UserProfileTO userProfile)
	{
		// ToArray gives the transfer object a copy, so later list changes don't alter it.
		userProfile.HolidayUpgrades = upgrades.ToArray();
	}

	public void Dispose()
	{
	}
}
