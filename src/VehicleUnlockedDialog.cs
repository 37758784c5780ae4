using System;
using com.torvinex.pangolin.config;

/// <summary>
/// Tells the player a vehicle is available.
/// </summary>
public class VehicleUnlockedDialog : BaseDialog
{
	public void Set(VehicleTemplate vehicle)
	{
		throw new NotImplementedException();
	}
}
