using System;
using com.torvinex.pangolin.config;
using UnityEngine;

/// <summary>
/// The mission rank with the stars earned towards it.
/// </summary>
public class MissionStarPanel : MonoBehaviour
{
	public void Refresh(MissionRankTemplate rank, int starCount)
	{
		throw new NotImplementedException();
	}
}
