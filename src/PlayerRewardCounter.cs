using System;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;

/// <summary>
/// Profile part that counts the chest items the player has consumed.
/// </summary>
public class PlayerRewardCounter : IProfileComponent
{
	private readonly PlayerProfile profile;

	public PlayerRewardCounter(PlayerProfile profile)
	{
		this.profile = profile;
	}

	public int GetNumberOfChestItemsConsumed(ChestTemplate chest)
	{
		throw new NotImplementedException();
	}

	public bool CanConsumeChest(ChestTemplate chest)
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
