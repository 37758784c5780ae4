using com.torvinex.pangolin.config;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The mission rank with the stars earned towards it.
/// </summary>
public class MissionStarPanel : MonoBehaviour
{
	public Text RankLabel;
	public Text StarsLabel;

	public void Refresh(MissionRankTemplate rank, int starCount)
	{
		if (this.RankLabel != null)
		{
			this.RankLabel.text = rank != null ? Lang.Tran(rank.id) : "";
		}
		if (this.StarsLabel != null)
		{
			this.StarsLabel.text = starCount.ToString();
		}
	}
}
