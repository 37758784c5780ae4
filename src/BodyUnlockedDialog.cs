using System;
using com.torvinex.pangolin.config;

/// <summary>
/// Tells the player a vehicle body is unlocked.
/// </summary>
public class BodyUnlockedDialog : BaseDialog
{
	public void Set(VehicleBodyConfig body)
	{
		throw new NotImplementedException();
	}
}
