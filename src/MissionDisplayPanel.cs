using System.Collections.Generic;
using com.torvinex.pangolin.config;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The list of the player's active missions with their progress.
/// </summary>
public class MissionDisplayPanel : MonoBehaviour
{
	private readonly Dictionary<PlayerMissions.MissionEntry, Text> rows = new Dictionary<PlayerMissions.MissionEntry, Text>();

	/// <summary>
	/// The rows are built each time the panel shows (on the race HUD, in the missions menu).
	/// </summary>
	private void OnEnable()
	{
		this.Refresh();
	}

	/// <summary>
	/// One row a mission the player has open, in the config's order.
	/// </summary>
	public void Refresh()
	{
		foreach (Text row in this.rows.Values)
		{
			Destroy(row.gameObject);
		}
		this.rows.Clear();

		PlayerMissions missions = App.Instance.Profile.Missions;
		foreach (MissionTemplate template in GameConfigHandler.Instance.Data.MissionDatabase ?? new MissionTemplate[0])
		{
			PlayerMissions.MissionEntry mission = missions.GetActiveMission(template.id);
			if (mission != null && !this.rows.ContainsKey(mission))
			{
				GameObject row = new GameObject(template.id, typeof(RectTransform), typeof(Text));
				row.transform.SetParent(this.transform, false);
				this.rows[mission] = row.GetComponent<Text>();
			}
		}
		this.RefreshProgress();
	}

	/// <summary>
	/// Updates the progress shown on each mission.
	/// </summary>
	public void RefreshProgress()
	{
		foreach (KeyValuePair<PlayerMissions.MissionEntry, Text> row in this.rows)
		{
			PlayerMissions.MissionEntry mission = row.Key;
			long progress = mission.Entry.Complete ? mission.Template.Amount : System.Math.Min(mission.Entry.Current - mission.Entry.Start, mission.Template.Amount);
			row.Value.text = progress.ToString("N0") + " / " + mission.Template.Amount.ToString("N0");
		}
	}

	/// <summary>
	/// The row that shows the mission; null when none does.
	/// </summary>
	public Component GetElement(PlayerMissions.MissionEntry mission)
	{
		Text row;
		return this.rows.TryGetValue(mission, out row) ? row : null;
	}
}
