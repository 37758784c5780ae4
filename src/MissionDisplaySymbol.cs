using UnityEngine;

/// <summary>
/// Places the missions panel (MissionObject) in a screen.
/// </summary>
public class MissionDisplaySymbol : MonoBehaviour
{
	public MissionDisplayPanel MissionObject;

	/// <summary>
	/// Fills the panel with the player's current missions.
	/// </summary>
	public void Init()
	{
		this.MissionObject.Refresh();
	}
}
