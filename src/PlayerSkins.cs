using System;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;

/// <summary>
/// Profile part for the paint skins the player owns.
/// </summary>
public class PlayerSkins : IProfileComponent
{
	private readonly PlayerProfile profile;

	public PlayerSkins(PlayerProfile profile)
	{
		this.profile = profile;
	}

	/// <summary>
	/// The first owned skin that fits the livery slot, or null if none does.
	/// </summary>
	public SkinConfig GetFirstSkinForSlot(LiverySlot slot)
	{
		throw new NotImplementedException();
	}

	public bool IsSkinUnlocked(SkinConfig skin)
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
