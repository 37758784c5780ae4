using MelvaRa;
using UnityEngine;

/// <summary>
/// The in-game radio that plays the music stations off iOS; App instantiates it from the "Radio"
/// prefab and keeps it under itself. The stations and their tracks come from the app music asset
/// (AppMusicScriptableObject); each track's clip is the audio clip named after it under
/// RadioTracks.
/// </summary>
public class Radio : MonoBehaviour
{
	private const string TrackClipFolder = "RadioTracks/";

	[SerializeField]
	private AudioSource audioSource;

	private AppMusicScriptableObject music;

	public Station CurrentStation { get; private set; }

	public Track CurrentTrack { get; private set; }

	/// <summary>
	/// Loads the stations (expired tracks dropped) and tunes in to the first station that has a
	/// track left.
	/// </summary>
	private void Start()
	{
		this.music = AppMusicScriptableObject.LoadAppMusic();
		Logger.LogCh("Audio", "Radio loaded stations:", this.music.Stations.Length);

		foreach (Station station in this.music.Stations)
		{
			if (station.Tracks != null && station.Tracks.Length > 0)
			{
				this.Play(station, 0);
				return;
			}
		}

		Logger.WarnCh("Audio", "Radio has no station with a track to play");
	}

	private void Play(Station station, int trackIndex)
	{
		Track track = station.Tracks[trackIndex];
		this.CurrentStation = station;
		this.CurrentTrack = track;

		this.audioSource.clip = Resources.Load<AudioClip>(TrackClipFolder + track.Name);
		this.audioSource.Play();
		Logger.LogCh("Audio", "Radio playing", track.Artist, "-", track.Name, "on", station.Name);
	}
}
