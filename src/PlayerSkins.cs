using System;
using System.Collections.Generic;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;

/// <summary>
/// Profile part for the paint skins the player owns, kept by skin id.
/// </summary>
public class PlayerSkins : IProfileComponent
{
	private readonly PlayerProfile profile;
	private readonly List<uint> unlockedSkins = new List<uint>();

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
		return skin != null && unlockedSkins.Contains(skin.id);
	}

	public void PopulateFromTO(UserProfileTO userProfile)
	{
		unlockedSkins.Clear();
		unlockedSkins.AddRange(userProfile.UnlockedSkins);
	}

	public void PopulateToTO(UserProfileTO userProfile)
	{
		userProfile.UnlockedSkins = unlockedSkins.ToArray();
	}

	public void Dispose()
	{
	}
}
