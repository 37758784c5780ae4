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

	private int starCount;

	public void Refresh(MissionRankTemplate rank, int starCount)
	{
		if (this.RankLabel != null)
		{
			this.RankLabel.text = rank != null ? Lang.Tran(rank.id) : "";
		}
		this.ShowStars(starCount);
	}

	/// <summary>
	/// One star more is shown; the panel's AddStar animation calls it as it ends.
	/// </summary>
	public void AddStar()
	{
		this.ShowStars(this.starCount + 1);
	}

	private void ShowStars(int starCount)
	{
		this.starCount = starCount;
		if (this.StarsLabel != null)
		{
			this.StarsLabel.text = starCount.ToString();
		}
	}
}
