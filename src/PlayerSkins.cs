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
		foreach (uint id in unlockedSkins)
		{
			SkinConfig skin = GameConfigHandler.Instance.Data.GetSkinConfigById(id);
			if (skin != null && VehicleSpriteUtil.IsLiveryValid(skin, slot))
			{
				return skin;
			}
		}
		return null;
	}

	/// <summary>
	/// Adds the skin to those owned; a skin already owned is left as it is.
	/// </summary>
	public void UnlockSkin(uint skinId)
	{
		if (!unlockedSkins.Contains(skinId))
		{
			unlockedSkins.Add(skinId);
			profile.MarkDirty();
		}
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
