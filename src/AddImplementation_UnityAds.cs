using System;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// The game's video ads (IAds) over the ad service: rewarded videos and interstitials.
/// </summary>
public class AddImplementation_UnityAds : IAds
{
	private const string GameId = "YOUR_UNITY_ADS_GAME_ID";
	private const string RewardedVideoPlacement = "rewardedVideo";
	private const string InterstitialPlacement = "video";

	private readonly Command<AdsType, AdsResult> onAdResult = new Command<AdsType, AdsResult>();

	private bool initialised;

	/// <summary>
	/// The format of the ad being shown; null while none is.
	/// </summary>
	private AdsType? playingType;

	public Command<AdsType, AdsResult> OnAdResult
	{
		get { return onAdResult; }
	}

	public void Init(IPangolinCoroutineRunner coroutineRunner)
	{
		if (!Advertisement.isInitialized)
		{
			Advertisement.Initialize(GameId, Debug.isDebugBuild);
		}
		this.initialised = true;
		Logger.InfoCh("ads", "Video ads initialised");
	}

	/// <summary>
	/// Stops reporting: an ad still showing ends without a result.
	/// </summary>
	public void Cleanup()
	{
		this.initialised = false;
		this.playingType = null;
	}

	public bool HasAdAvailable(AdsType type)
	{
		return this.initialised && this.playingType == null && Advertisement.IsReady(GetPlacementId(type));
	}

	/// <summary>
	/// Starts showing an ad of the format; false when none is available. The result is reported
	/// through OnAdResult when the ad ends.
	/// </summary>
	public bool PlayAd(AdsType type)
	{
		if (!this.HasAdAvailable(type))
		{
			Logger.InfoCh("ads", "No ad available for", type);
			return false;
		}

		this.playingType = type;
		Advertisement.Show(GetPlacementId(type), new ShowOptions
		{
			resultCallback = result => this.HandleShowResult(type, result)
		});
		return true;
	}

	public bool IsPlayingAd(AdsType type)
	{
		return this.playingType == type;
	}

	private void HandleShowResult(AdsType type, ShowResult result)
	{
		if (!this.initialised || this.playingType != type)
		{
			return;
		}

		this.playingType = null;
		AdsResult adsResult = ToAdsResult(result);
		Logger.InfoCh("ads", "Ad ended", type, adsResult);
		this.onAdResult.Fire(type, adsResult);
	}

	private static string GetPlacementId(AdsType type)
	{
		switch (type)
		{
			case AdsType.RewardedVideo:
				return RewardedVideoPlacement;
			case AdsType.Interstitial:
				return InterstitialPlacement;
			default:
				throw new ArgumentOutOfRangeException("type", type, null);
		}
	}

	private static AdsResult ToAdsResult(ShowResult result)
	{
		switch (result)
		{
			case ShowResult.Finished:
				return AdsResult.Success;
			case ShowResult.Skipped:
				return AdsResult.Skipped;
			default:
				return AdsResult.Failed;
		}
	}
}
