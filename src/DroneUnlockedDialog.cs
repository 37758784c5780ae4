using System;
using com.torvinex.pangolin.config;

/// <summary>
/// Tells the player a drone is unlocked or has ranked up.
/// </summary>
public class DroneUnlockedDialog : BaseDialog
{
	public enum UnlockTypes
	{
		Unlocked,
		RankedUp,
	}

	/// <summary>
	/// stars is the drone's new rating when it ranked up.
	/// </summary>
	public void Set(DroneTemplate drone, UnlockTypes unlockType, int stars = 0)
	{
		throw new NotImplementedException();
	}
}
