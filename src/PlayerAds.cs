using System;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;

/// <summary>
/// Profile part for the video ad events offered to the player.
/// </summary>
public class PlayerAds : IProfileComponent
{
	private readonly PlayerProfile profile;

	public PlayerAds(PlayerProfile profile)
	{
		this.profile = profile;
	}

	/// <summary>
	/// None means the event offered nothing.
	/// </summary>
	public enum TriggerVideoEventResult
	{
		None,
		Triggered,
	}

	public TriggerVideoEventResult TriggerVideoEvent(VideoEventType eventType)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// True when an interstitial plays; sponsorAnim is the animation shown with it, if any.
	/// </summary>
	public bool WatchInterstitial(out UIAnimSequence sponsorAnim)
	{
		throw new NotImplementedException();
	}

	public void WatchVideo()
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Ends the video events whose time is up.
	/// </summary>
	public void CheckAllEventDurations()
	{
		throw new NotImplementedException();
	}

	public void ResetActiveEvent()
	{
		throw new NotImplementedException();
	}

	public void PopulateFromTO(UserProfileTO userProfile)
	{
		throw new NotImplementedException();
	}

	public void PopulateToTO(UserProfileTO userProfile)
	{
		throw new NotImplementedException();
	}

	public void Dispose()
	{
		throw new NotImplementedException();
	}
}
