using System;

/// <summary>
/// The game's video ads (IAds) over the ad service: rewarded videos and interstitials.
/// </summary>
public class AddImplementation_UnityAds : IAds
{
	private readonly Command<AdsType, AdsResult> onAdResult = new Command<AdsType, AdsResult>();

	public Command<AdsType, AdsResult> OnAdResult
	{
		get { return onAdResult; }
	}

	public void Init(IPangolinCoroutineRunner coroutineRunner)
	{
		throw new NotImplementedException();
	}

	public void Cleanup()
	{
		throw new NotImplementedException();
	}

	public bool HasAdAvailable(AdsType type)
	{
		throw new NotImplementedException();
	}

	public bool PlayAd(AdsType type)
	{
		throw new NotImplementedException();
	}

	public bool IsPlayingAd(AdsType type)
	{
		throw new NotImplementedException();
	}
}
