using MelvaRa;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The radio's persistent view on the menus ("UIPrefabs/RadioMenu", off iOS): shows the station
/// and the track that App's radio plays.
/// </summary>
public class RadioMenu : MonoBehaviour
{
	[SerializeField]
	private Text stationText;

	[SerializeField]
	private Text trackText;

	private void Start()
	{
		this.Refresh();
		Logger.LogCh("startup", "Radio view shown:", this.stationText.text, "-", this.trackText.text);
	}

	private void Update()
	{
		this.Refresh();
	}

	private void Refresh()
	{
		Radio radio = App.Instance != null ? App.Instance.RadioManager : null;
		Station station = radio != null ? radio.CurrentStation : null;
		Track track = radio != null ? radio.CurrentTrack : null;

		this.stationText.text = station != null ? station.Name : "";
		this.trackText.text = track != null ? track.Artist + " - " + track.Name : "";
	}
}
