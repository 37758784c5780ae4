using System;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;

/// <summary>
/// Profile part for the vehicle bodies the player owns.
/// </summary>
public class PlayerBodies : IPlayerBodies
{
	private readonly PlayerProfile profile;

	public PlayerBodies(PlayerProfile profile)
	{
		this.profile = profile;
	}

	public enum UnlockBodyResult
	{
		Success,
	}

	public UnlockBodyResult UnlockBody(VehicleBodyConfig body, OpTypes op = OpTypes.Real)
	{
		throw new NotImplementedException();
	}

	public bool IsBodyUnlocked(VehicleBodyConfig skin)
	{
		throw new NotImplementedException();
	}

	public void LockVehicle(VehicleBodyConfig body)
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
