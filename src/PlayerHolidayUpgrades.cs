using System;
using com.torvinex.pangolin.model;

/// <summary>
/// Profile part for the upgrades bought for holiday races.
/// </summary>
public class PlayerHolidayUpgrades : IProfileComponent
{
	private readonly PlayerProfile profile;

	public PlayerHolidayUpgrades(PlayerProfile profile)
	{
		this.profile = profile;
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
