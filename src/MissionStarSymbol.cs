using com.torvinex.pangolin.config;
using UnityEngine;

/// <summary>
/// Places the mission rank panel (MissionObject) in a screen.
/// </summary>
public class MissionStarSymbol : MonoBehaviour
{
	public MissionStarPanel MissionObject;

	/// <summary>
	/// Shows the player's current mission rank and stars.
	/// </summary>
	public void Init()
	{
		PlayerProfile profile = App.Instance.Profile;
		this.MissionObject.Refresh(profile.Missions.CurrentRank, profile.Resources.Get(ResourceType.MissionStar));
	}
}
