// Stand-in for the Unity Ads SDK's Advertisement (UnityEngine.Advertisements): the ad service
// cannot be had here, so an ad is always ready once initialised; showing one plays no video and
// reports it watched to the end (Finished) after the ad's length, AdLengthSeconds of real time.
using System;

namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		/// <summary>How long every ad of the stand-in lasts, in seconds of real time.</summary>
		public const float AdLengthSeconds = 30f;

		static AdvertisementPlayer player;

		public static bool isInitialized { get; private set; }

		public static bool testMode { get; private set; }

		public static string gameId { get; private set; }

		/// <summary>Whether an ad is being shown now.</summary>
		public static bool isShowing
		{
			get { return player != null && player.IsPlaying; }
		}

		public static void Initialize(string gameId, bool testMode)
		{
			Advertisement.gameId = gameId;
			Advertisement.testMode = testMode;
			isInitialized = true;
			Logger.InfoCh("ads", "Advertisement initialised (stand-in: plays no video) gameId=", gameId, "testMode=", testMode);
		}

		/// <summary>An ad is ready for any placement once initialised and while none is shown.</summary>
		public static bool IsReady(string placementId)
		{
			return isInitialized && !isShowing;
		}

		/// <summary>
		/// Shows an ad of the placement; the callback hears Finished after AdLengthSeconds, or
		/// Failed at once when no ad is ready.
		/// </summary>
		public static void Show(string placementId, ShowOptions options)
		{
			Action<ShowResult> callback = options != null ? options.resultCallback : null;
			if (!IsReady(placementId))
			{
				Logger.WarnCh("ads", "Advertisement.Show", placementId, "failed: no ad ready");
				if (callback != null)
				{
					callback(ShowResult.Failed);
				}
				return;
			}

			if (player == null)
			{
				GameObject go = new GameObject("UnityAds");
				Object.DontDestroyOnLoad(go);
				player = go.AddComponent<AdvertisementPlayer>();
			}
			Logger.InfoCh("ads", "Advertisement.Show", placementId, "(stand-in: no video,", AdLengthSeconds, "s)");
			player.Play(placementId, AdLengthSeconds, callback);
		}
	}
}
