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
		int stars = profile.Resources.Get(ResourceType.MissionStar);
		MissionRankTemplate[] ranks = GameConfigHandler.Instance.Data.MissionRankDatabase ?? new MissionRankTemplate[0];
		// One rank a star earned, the last one held once the stars pass them all.
		MissionRankTemplate rank = ranks.Length > 0 ? ranks[Mathf.Min(stars, ranks.Length - 1)] : null;
		this.MissionObject.Refresh(rank, stars);
	}
}
