using System;
using UnityEngine;

/// <summary>
/// The list of the player's active missions with their progress.
/// </summary>
public class MissionDisplayPanel : MonoBehaviour
{
	public void Refresh()
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Updates the progress shown on each mission.
	/// </summary>
	public void RefreshProgress()
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// The row that shows the mission; null when none does.
	/// </summary>
	public Component GetElement(PlayerMissions.MissionEntry mission)
	{
		throw new NotImplementedException();
	}
}
