using System.Runtime.InteropServices;
using UnityEngine;

//These scripts are for accessing Apple Music libarary on iOS only.
//Other than "SAAppleMusicUI.prefab", none of these will be needed if only playing music will
//be added to the game.
//In that case "SAAppleMusicUI.prefab" would be a good starting process for a production MusicPlayerUI

namespace RenviDex
{
    /// <summary>
    /// The values follow the setup order and start at NOT_INITIALISED = 0.
    /// </summary>
    public enum eAppleMusicInitialisationStatus
    {
        NOT_INITIALISED = 0,
        INITIALISING,
        COMPLETE
    }

    /// <summary>
    /// Entries with ERROR in the name mark failures, while the first three describe what is
    /// available.
    /// </summary>
    public enum eAppleMusicStatus
    {
        APPLE_MUSIC_NOT_AVAILABLE = 0,
        APPLE_MUSIC_CAN_PLAY_FROM_CATALOG,
        APPLE_MUSIC_CAN_ADD_TO_CLOUD_MUSIC_LIBRARY,
        APPLE_MUSIC_ERROR_UNKNOWN,
        APPLE_MUSIC_ERROR_CLOUD_SERVICE_PERMISSION_DENIED,
        APPLE_MUSIC_ERROR_CLOUD_SERVICE_NETWORK_CONNECTION_FAILED
    }

    /// <summary>
    /// Authorisation can still be undetermined, so code must not treat that state as denied.
    /// </summary>
    public enum eIOSMusicLibraryStatus
    {
        IOS_MUSIC_LIBRARY_NOT_AVAILABLE = 0,
        IOS_MUSIC_LIBRARY_AUTHORISATION_NOT_YET_DETERMINED,
        IOS_MUSIC_LIBRARY_AUTHORISATION_DENIED,
        IOS_MUSIC_LIBRARY_AUTHORISATION_GRANTED
    }

    /// <summary>
    /// Only STORE_COUNTRY_OK means the country code can be used.
    /// </summary>
    public enum eStoreCountryCodeState
    {
        STORE_COUNTRY_OK = 0,
        STORE_COUNTRY_ERROR_UNKNOWN,
        STORE_COUNTRY_ERROR_CLOUD_SERVICE_PERMISSION_DENIED,
        STORE_COUNTRY_ERROR_CLOUD_SERVICE_NETWORK_CONNECTION_FAILED
    }

    /// <summary>
    /// Tells apart Apple Music playback from music played by other apps.
    /// </summary>
    public enum eDeviceMusicState
    {
        NOT_PLAYING = 0,
        PLAYING_APPLE_MUSIC,
        PLAYING_THIRD_PARTY_MUSIC
    }

    /// <summary>
    /// Picks which player does the playback, the app's own player or the system player.
    /// </summary>
    public enum eDevicePlayer
    {
        APPLICATION_PLAYER = 0,
        SYSTEM_PLAYER
    }

    /// <summary>
    /// The values are ordered stopped, paused, playing, starting at 0.
    /// </summary>
    public enum ePlaybackState
    {
        PLAYBACK_STOPPED = 0,
        PLAYBACK_PAUSED,
        PLAYBACK_PLAYING
    }
}
