using System;
using UnityEngine;

/// <summary>
/// The parts a vehicle's mesh is cut into, drawn per side.
/// </summary>
public class VehicleMeshFragments : MonoBehaviour
{
	/// <summary>
	/// Which sides of the vehicle are drawn.
	/// </summary>
	[Flags]
	public enum RenderSidesFlags
	{
		None = 0,
	}
}
