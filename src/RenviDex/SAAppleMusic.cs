/*
 * Static bridge from Unity to native iOS music functions linked into the app. The public methods
 * call native code only on the iPhone player and return defaults or do nothing elsewhere. Native
 * results come back through three static callbacks. These cache library authorisation,
 * subscription status, store country, playback state and now-playing info in static fields, then
 * raise static events. InitialiseAppleMusic sets INITIALISING. The status callback then registers
 * the playback listeners once, marks COMPLETE and requests the current player state and, when
 * authorised, track info.
 */
using System.Runtime.InteropServices;
using UnityEngine;
 

namespace RenviDex
{
    public class SAAppleMusic : MonoBehaviour
    {
        /// <summary>
        /// These public signatures carry values already converted to enums from the native ints.
        /// </summary>
        public delegate void AppleMusicInitialisationChanged(eAppleMusicInitialisationStatus initialisationStatus);
        public delegate void AppleMusicStateChanged(eIOSMusicLibraryStatus iosMusicStatus, eAppleMusicStatus appleMusicStatus, eStoreCountryCodeState storeCountryCodeState, string musicStoreCountry);
        public delegate void AppleMusicPlaybackStateChanged(ePlaybackState playbackState);
        public delegate void AppleMusicPlaybackInfoChanged(string trackName, string trackArtist);

        /// <summary>
        /// The events are static and outlive any instance, so a subscriber that is destroyed must
        /// remove its handlers.
        /// </summary>
        public static event AppleMusicStateChanged         OnAppleMusicStateChanged = null;
        public static event AppleMusicPlaybackStateChanged OnAppleMusicPlaybackStateChanged = null;

        public static event AppleMusicPlaybackInfoChanged  OnAppleMusicPlaybackInfoChanged = null;
        public static event AppleMusicInitialisationChanged OnAppleMusicInitialisationChanged = null;


        // Current state of Apple Music
        static private eAppleMusicInitialisationStatus initialisationStatus;

        static private eIOSMusicLibraryStatus iosMusicStatus;
        static private eAppleMusicStatus appleMusicStatus;
        /// <summary>
        /// These stay at unknown error and an empty country until the first status callback.
        /// </summary>
        static private eStoreCountryCodeState storeCountryCodeStatus = eStoreCountryCodeState.STORE_COUNTRY_ERROR_UNKNOWN;
        static private string musicStoreCountry = string.Empty;

        static private ePlaybackState playbackState;
        static private string nowPlayingTrackName = string.Empty;
        static private string nowPlayingArtist = string.Empty;

        /// <summary>
        /// Each flag limits a native listener registration to one call, because the status callback
        /// can run many times, once per request.
        /// </summary>
        static private bool playbackStateRegistered = false;
        static private bool playbackInfoRegistered = false;

        /// <summary>
        /// The values are bit flags that callers OR together. ALL_FEATURES_REQUIRED is 1|2|4 = 7.
        /// </summary>
        public enum eFeaturesRequired { IOS_MUSIC_LIBRARY_AUTHORISATION = 1 << 0, APPLE_MUSIC_SUBSCRIPTION_STATUS = 1 << 1, MUSIC_STORE_COUNTRY_CODE = 1 << 2 };
        public const int ALL_FEATURES_REQUIRED = (int)(eFeaturesRequired.IOS_MUSIC_LIBRARY_AUTHORISATION | eFeaturesRequired.APPLE_MUSIC_SUBSCRIPTION_STATUS | eFeaturesRequired.MUSIC_STORE_COUNTRY_CODE);

        /// <summary>
        /// The native side passes plain ints, which AppleMusicStatusCallback casts to the enums.
        /// </summary>
        private delegate void SAAppleMusicStatusCallback(int iosMusicStatus, int appleMusicStatus, int storeCountryCodeState, string musicStoreCountry);

        /// <summary>
        /// "__Internal" binds to functions linked statically into the iOS binary. The public
        /// wrappers gate on RuntimePlatform.IPhonePlayer to avoid calling them on other platforms.
        /// </summary>
        [DllImport("__Internal")]
        private static extern void SAStereo_checkAppleMusicAvailableWithCallback(int featuresRequired, SAAppleMusicStatusCallback callback);

        [DllImport("__Internal")]
        private static extern void SAStereo_initialiseAppleMusicWithCallback(int featuresRequired, SAAppleMusicStatusCallback callback, eDevicePlayer devicePlayer);

        [DllImport("__Internal")]
        private static extern void SAStereo_playPlaylist(string playlistID, bool shuffle);

        [DllImport("__Internal")]
        private static extern void SAStereo_showPlaylistInMusicApp(string playlistID);

        [DllImport("__Internal")]
        private static extern void SAStereo_pause();

        [DllImport("__Internal")]
        private static extern void SAStereo_stop();

        [DllImport("__Internal")]
        private static extern void SAStereo_resume();

        [DllImport("__Internal")]
        private static extern void SAStereo_nextTrack();

        [DllImport("__Internal")]
        private static extern void SAStereo_previousTrack();

        private delegate void SAAppleMusicPlaybackInfoCallback(string trackName, string artistName);

        [DllImport("__Internal")]
        private static extern void SAStereo_registerForPlaybackInfoChanges(SAAppleMusicPlaybackInfoCallback callback);

        private delegate void SAAppleMusicPlaybackStateCallback(int playbackState);

        [DllImport("__Internal")]
        private static extern void SAStereo_registerForPlaybackStateChanges(SAAppleMusicPlaybackStateCallback callback);

        [DllImport("__Internal")]
        private static extern void SAStereo_pickMusicFromLibrary(bool downloadedSongsOnly, bool shuffle, eDevicePlayer devicePlayer);

        /// <summary>
        /// The enum crosses the interop boundary directly as its underlying integer.
        /// </summary>
        [DllImport("__Internal")]
        private static extern eDeviceMusicState SAStereo_getDeviceMusicState();

        [DllImport("__Internal")]
        private static extern void SAStereo_stopThirdPartyAudio();

        [DllImport("__Internal")]
        private static extern void SAStereo_fetchPlayerInfo();

        [DllImport("__Internal")]
        private static extern void SAStereo_fetchPlayerState();

        [DllImport("__Internal")]
        private static extern bool SAStereo_isMediaPickerActive();

        /// <summary>
        /// Read-only views of the cached state. Before any callback, the enum values hold their
        /// zero defaults.
        /// </summary>
        static public eAppleMusicInitialisationStatus InitialisationStatus { get { return initialisationStatus; } }

        static public eIOSMusicLibraryStatus IosMusicStatus { get { return iosMusicStatus; } }
        static public eAppleMusicStatus AppleMusicStatus { get { return appleMusicStatus; } }
        static public eStoreCountryCodeState StoreCountryCodeStatus { get { return storeCountryCodeStatus; } }
        static public string MusicStoreCountry { get { return musicStoreCountry; } }

        static public ePlaybackState PlaybackState { get { return playbackState; } }

        static public string      NowPlayingTrackName{ get { return nowPlayingTrackName; } }
        static public string      NowPlayingArtist   { get { return nowPlayingArtist; } }

        /// <summary>
        /// Under AOT compilation a managed method passed to native code as a function pointer must
        /// be static and carry this attribute.
        /// </summary>
        [AOT.MonoPInvokeCallbackAttribute(typeof(SAAppleMusicStatusCallback))]
        static void AppleMusicStatusCallback(int _iosMusicStatus, int _appleMusicStatus, int _storeCountryCodeStatus, string _musicStoreCountry)
        {
            iosMusicStatus = (eIOSMusicLibraryStatus)_iosMusicStatus;
            appleMusicStatus = (eAppleMusicStatus)_appleMusicStatus;
            storeCountryCodeStatus = (eStoreCountryCodeState)_storeCountryCodeStatus;
            musicStoreCountry = _musicStoreCountry;

            // The playback state listener is registered on the first status callback whatever the
            // authorisation. The info listener waits until library access is granted.
            if (!playbackStateRegistered)
            {
                SAStereo_registerForPlaybackStateChanges(AppleMusicPlaybackStateCallback);
                playbackStateRegistered = true;
            }

            if (iosMusicStatus == eIOSMusicLibraryStatus.IOS_MUSIC_LIBRARY_AUTHORISATION_GRANTED && !playbackInfoRegistered)
            {
                SAStereo_registerForPlaybackInfoChanges(AppleMusicPlaybackInfoCallback);
                playbackInfoRegistered = true;
            }

            // Raises the initialisation event only if the status actually changes. Later status
            // callbacks leave it silent.
            SetInitialisationStatus(eAppleMusicInitialisationStatus.COMPLETE);
            // Requests the current playback state from the native side after every status update.
            SAStereo_fetchPlayerState();

            if (OnAppleMusicStateChanged != null)
            {
                // Subscribers, UpsellCallback included, already see the updated cached fields when
                // this event is raised.
                OnAppleMusicStateChanged(iosMusicStatus, appleMusicStatus, storeCountryCodeStatus, musicStoreCountry);
            }

            if (iosMusicStatus == eIOSMusicLibraryStatus.IOS_MUSIC_LIBRARY_AUTHORISATION_GRANTED)
            {
                SAStereo_fetchPlayerInfo();
            }

        }

        [AOT.MonoPInvokeCallbackAttribute(typeof(SAAppleMusicPlaybackStateCallback))]
        static void AppleMusicPlaybackStateCallback(int _playbackState)
        {
            playbackState = (ePlaybackState)_playbackState;

            if (OnAppleMusicPlaybackStateChanged != null)
            {
                OnAppleMusicPlaybackStateChanged(playbackState);
            }

            // Each playback state change also requests fresh track info, but only when library
            // access is granted.
            if (iosMusicStatus == eIOSMusicLibraryStatus.IOS_MUSIC_LIBRARY_AUTHORISATION_GRANTED)
            {
                SAStereo_fetchPlayerInfo();
            }

        }

        [AOT.MonoPInvokeCallbackAttribute(typeof(SAAppleMusicPlaybackInfoCallback))]
        static void AppleMusicPlaybackInfoCallback(string _trackName, string _artistName)
        {
            nowPlayingTrackName = _trackName;
            nowPlayingArtist    = _artistName;

            if (OnAppleMusicPlaybackInfoChanged != null)
            {
                OnAppleMusicPlaybackInfoChanged(nowPlayingTrackName, nowPlayingArtist);
            }
        }

        /// <summary>
        /// Raising the event only on a change lets repeated COMPLETE calls pass without notifying
        /// listeners again.
        /// </summary>
        static void SetInitialisationStatus(eAppleMusicInitialisationStatus _initialisationStatus)
        {
            if (_initialisationStatus != initialisationStatus)
            {
                initialisationStatus = _initialisationStatus;

                if (OnAppleMusicInitialisationChanged != null)
                {
                    OnAppleMusicInitialisationChanged(_initialisationStatus);
                }
            }
        }
    
        /// <summary>
        /// On iPhone the status stays INITIALISING until the native callback runs. Elsewhere it
        /// goes to COMPLETE at once with every cached field still at its default.
        /// </summary>
        static public void InitialiseAppleMusic(int featuresRequired, eDevicePlayer devicePlayer)
        {
            SetInitialisationStatus(eAppleMusicInitialisationStatus.INITIALISING);

            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                SAStereo_initialiseAppleMusicWithCallback(featuresRequired, AppleMusicStatusCallback, devicePlayer);
            }
            else
            {
                SetInitialisationStatus(eAppleMusicInitialisationStatus.COMPLETE);
            }
        }

        /// <summary>
        /// Unlike InitialiseAppleMusic, this has no platform check and does not set INITIALISING.
        /// Only flag 1 is requested.
        /// </summary>
        static public void RequestMusicLibraryAuthorisation(eDevicePlayer devicePlayer)
        {
            SAStereo_initialiseAppleMusicWithCallback((int)SAAppleMusic.eFeaturesRequired.IOS_MUSIC_LIBRARY_AUTHORISATION, AppleMusicStatusCallback, devicePlayer);
        }

        static public void RequestAppleMusicSubscriptionStatusAuthorisation(eDevicePlayer devicePlayer)
        {
            // Requests library authorisation and subscription status, a mask of 1|2 = 3, without
            // the store country.
            SAStereo_initialiseAppleMusicWithCallback((int)(SAAppleMusic.eFeaturesRequired.IOS_MUSIC_LIBRARY_AUTHORISATION | SAAppleMusic.eFeaturesRequired.APPLE_MUSIC_SUBSCRIPTION_STATUS), AppleMusicStatusCallback, devicePlayer);
        }

        /// <summary>
        /// A one-shot handler that first removes itself, so it acts only on the next state change.
        /// It opens the upsell URL only when Apple Music is reported unavailable and the music
        /// config holds a non-empty URL. Otherwise it just logs the status.
        /// </summary>
        static private void UpsellCallback(eIOSMusicLibraryStatus iosMusicStatus, eAppleMusicStatus appleMusicStatus, eStoreCountryCodeState storeCountryCodeState, string musicStoreCountry)
        {
            OnAppleMusicStateChanged -= UpsellCallback;

            com.torvinex.pangolin.config.MusicConfig musicConfig = GameConfigHandler.Instance.Data.MusicConfig;

            if (appleMusicStatus == eAppleMusicStatus.APPLE_MUSIC_NOT_AVAILABLE && musicConfig != null && !string.IsNullOrEmpty(musicConfig.AppleMusicUpsellUrl))
            {
                Logger.LogCh("SAStereo", "Opening upsell URL", musicConfig.AppleMusicUpsellUrl);
                Application.OpenURL(musicConfig.AppleMusicUpsellUrl);
            }
            else
            {
                Logger.LogCh("SAStereo", "Upsell callback. status:", appleMusicStatus.ToString("G"), (musicConfig != null) ? musicConfig.AppleMusicUpsellUrl : "NULL CONFIG");
            }
        }

        static public void RequestAppleMusicAuthOrUpsell()
        {
            // The handler is subscribed before the request so it is in place when the native
            // status arrives.
            OnAppleMusicStateChanged += UpsellCallback;

            RequestAppleMusicSubscriptionStatusAuthorisation(eDevicePlayer.APPLICATION_PLAYER);
        }

        /// <summary>
        /// This and the playback wrappers below do nothing off the iPhone player.
        /// </summary>
        static public void PlayPlaylist(string playlistID, bool shuffle)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                SAStereo_playPlaylist(playlistID, shuffle);
            }
        }

        static public void ShowPlaylistInMusicApp(string playlistID)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                SAStereo_showPlaylistInMusicApp(playlistID);
            }
        }

        static public void Pause()
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                SAStereo_pause();
            }
        }

        static public void Stop()
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                SAStereo_stop();
            }
        }

        static public void Resume()
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                SAStereo_resume();
            }
        }

        static public void NextTrack()
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                SAStereo_nextTrack();
            }
        }

        static public void PreviousTrack()
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                SAStereo_previousTrack();
            }
        }

        static public void PickMusicFromLibrary(eDevicePlayer devicePlayer)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // Fixed options: the whole library, not only downloaded songs, played shuffled.
                SAStereo_pickMusicFromLibrary(false, true, devicePlayer);
            }
        }

        static public eDeviceMusicState GetDeviceMusicState()
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                return SAStereo_getDeviceMusicState();
            }

            // Other platforms always report NOT_PLAYING.
            return eDeviceMusicState.NOT_PLAYING;
        }

        static public void StopThirdPartyAudio()
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                SAStereo_stopThirdPartyAudio();
            }
        }

        static public bool IsMediaPickerActive()
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                return SAStereo_isMediaPickerActive();
            }

            // Other platforms always report that no picker is shown.
            return false;
        }
    }

}
