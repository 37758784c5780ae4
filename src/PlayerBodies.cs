using System;
using System.Collections.Generic;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;

/// <summary>
/// Profile part for the vehicle bodies the player owns, kept by body id.
/// </summary>
public class PlayerBodies : IPlayerBodies
{
	private readonly PlayerProfile profile;
	private readonly List<uint> unlockedBodies = new List<uint>();

	public PlayerBodies(PlayerProfile profile)
	{
		this.profile = profile;
	}

	public enum UnlockBodyResult
	{
		Success,
	}

	/// <summary>
	/// Adds the body to those owned; a Fake call only answers.
	/// </summary>
	public UnlockBodyResult UnlockBody(VehicleBodyConfig body, OpTypes op = OpTypes.Real)
	{
		if (op == OpTypes.Real && !unlockedBodies.Contains(body.id))
		{
			unlockedBodies.Add(body.id);
			profile.MarkDirty();
		}
		return UnlockBodyResult.Success;
	}

	public bool IsBodyUnlocked(VehicleBodyConfig skin)
	{
		return skin != null && unlockedBodies.Contains(skin.id);
	}

	/// <summary>
	/// Takes the body out of those owned.
	/// </summary>
	public void LockVehicle(VehicleBodyConfig body)
	{
		if (unlockedBodies.Remove(body.id))
		{
			profile.MarkDirty();
		}
	}

	public void PopulateFromTO(UserProfileTO userProfile)
	{
		unlockedBodies.Clear();
		unlockedBodies.AddRange(userProfile.UnlockedBodies);
	}

	public void PopulateToTO(UserProfileTO userProfile)
	{
		userProfile.UnlockedBodies = unlockedBodies.ToArray();
	}

	public void Dispose()
	{
	}
}
