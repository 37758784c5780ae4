using System;
using com.torvinex.pangolin.config;

/// <summary>
/// Tells the player a transformation vehicle is available.
/// </summary>
public class TransformUnlockedDialog : BaseDialog
{
	public void Set(VehicleTemplate vehicle)
	{
		throw new NotImplementedException();
	}
}
