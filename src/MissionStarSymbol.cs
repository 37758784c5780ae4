using com.torvinex.pangolin.config;
using UnityEngine;

/// <summary>
/// Places the mission rank panel (MissionObject) in a screen.
/// </summary>
public class MissionStarSymbol : MonoBehaviour
{
	public MissionStarPanel MissionObject;

	/// <summary>
	/// The rank is shown each time the symbol shows (on the race HUD, in the missions menu).
	/// </summary>
	private void OnEnable()
	{
		this.Init();
	}

	/// <summary>
	/// Shows the player's current mission rank and stars.
	/// </summary>
	public void Init()
	{
		PlayerProfile profile = App.Instance.Profile;
		this.MissionObject.Refresh(profile.Missions.CurrentRank, profile.Resources.Get(ResourceType.MissionStar));
	}
}
