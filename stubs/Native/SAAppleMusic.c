/* Stand-in for the iOS Apple Music native plugin (the SAStereo_* functions that RenviDex.SAAppleMusic
 * binds with DllImport("__Internal")): a device without Apple Music. Initialising answers at once
 * through the status callback: no music library, no Apple Music, store country unknown. Nothing
 * plays; the player's state, when asked for, is stopped. Built as lib__Internal.so, the name the
 * runtime looks for when a binding imports "__Internal". */
#include <stdbool.h>
#include <stddef.h>

typedef void (*StatusCallback)(int iosMusicStatus, int appleMusicStatus, int storeCountryCodeState, const char *musicStoreCountry);
typedef void (*PlaybackInfoCallback)(const char *trackName, const char *artistName);
typedef void (*PlaybackStateCallback)(int playbackState);

enum { IOS_MUSIC_LIBRARY_NOT_AVAILABLE = 0 };
enum { APPLE_MUSIC_NOT_AVAILABLE = 0 };
enum { STORE_COUNTRY_ERROR_UNKNOWN = 1 };
enum { NOT_PLAYING = 0 };
enum { PLAYBACK_STOPPED = 0 };

static PlaybackStateCallback playbackStateCallback = NULL;

static void reportStatus(StatusCallback callback)
{
	if (callback != NULL)
	{
		callback(IOS_MUSIC_LIBRARY_NOT_AVAILABLE, APPLE_MUSIC_NOT_AVAILABLE, STORE_COUNTRY_ERROR_UNKNOWN, "");
	}
}

void SAStereo_checkAppleMusicAvailableWithCallback(int featuresRequired, StatusCallback callback)
{
	reportStatus(callback);
}

void SAStereo_initialiseAppleMusicWithCallback(int featuresRequired, StatusCallback callback, int devicePlayer)
{
	reportStatus(callback);
}

void SAStereo_playPlaylist(const char *playlistID, bool shuffle) {}
void SAStereo_showPlaylistInMusicApp(const char *playlistID) {}
void SAStereo_pause(void) {}
void SAStereo_stop(void) {}
void SAStereo_resume(void) {}
void SAStereo_nextTrack(void) {}
void SAStereo_previousTrack(void) {}

/* Without a music library no track information is ever reported. */
void SAStereo_registerForPlaybackInfoChanges(PlaybackInfoCallback callback) {}

void SAStereo_registerForPlaybackStateChanges(PlaybackStateCallback callback)
{
	playbackStateCallback = callback;
}

void SAStereo_pickMusicFromLibrary(bool downloadedSongsOnly, bool shuffle, int devicePlayer) {}

int SAStereo_getDeviceMusicState(void)
{
	return NOT_PLAYING;
}

void SAStereo_stopThirdPartyAudio(void) {}
void SAStereo_fetchPlayerInfo(void) {}

void SAStereo_fetchPlayerState(void)
{
	if (playbackStateCallback != NULL)
	{
		playbackStateCallback(PLAYBACK_STOPPED);
	}
}

bool SAStereo_isMediaPickerActive(void)
{
	return false;
}
