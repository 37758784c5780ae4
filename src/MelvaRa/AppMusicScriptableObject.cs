/*
 * Loads the radio station metadata asset from Resources and removes each station's tracks whose
 * expiry date has passed before returning it. A track with ExpiryYear of zero or less is never
 * filtered out.
 */
using System;
using SbsHelpers;
using UnityEngine;

namespace MelvaRa
{
    /// <summary>
    /// App music asset containing METADATA ONLY about each track
    /// </summary>
    public class AppMusicScriptableObject : ScriptableObject
    {
        public Station[] Stations;

        public Radio Radio;

        public static AppMusicScriptableObject LoadAppMusic()
        {
            AppMusicScriptableObject o = Resources.Load<AppMusicScriptableObject>("RadioTracks/StereoStations");
            // Filtering reassigns Tracks on the loaded asset instance itself, so removed tracks
            // are gone from that instance.
            o.FilterStations();
            return o;
        }

        /// <summary>
        /// Filter out expired tracks from each station
        /// </summary>
        private void FilterStations()
        {
            DateTime time = ServerTime.Instance.GetCurrentTime();

            //use the later of client and server time
            DateTime localTime = DateTime.UtcNow;
            // Using the later of the two times means a client clock set behind server time cannot
            // keep an expired track listed.
            if (localTime > time)
                time = localTime;

            foreach (Station station in Stations)
            {
                station.Tracks = Array.FindAll(station.Tracks, track =>
                {
                    bool valid = true;
                    if (track.ExpiryYear > 0)
                    {
                        // Expiry is at midnight starting the given day. A month or day out of
                        // range makes this constructor throw ArgumentOutOfRangeException.
                        DateTime d = new DateTime(track.ExpiryYear, track.ExpiryMonth, track.ExpiryDay);
                        valid = time < d;

                        Logger.LogCh("Audio", "Music expiry check", track.Name, d, "valid=", valid);
                    }
                    return valid;
                });
            }
        }
    }

    [Serializable]
    public class Station
    {
        public string Name;
        public Sprite Icon;
        public Track[] Tracks;
    }

    [Serializable]
    public class Track
    {
        public string Name;
        public string Artist;
        public string Event;
        public int ExpiryYear;
        public int ExpiryMonth;
        public int ExpiryDay;
    }
}
