using System;
using System.Collections.Generic;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.model;

/// <summary>
/// Profile part for the video ad events offered to the player. A video event of the config is
/// offered at the moment it names; one with a duration stays offered, and is not offered again,
/// until its end time (server time) has passed.
/// </summary>
public class PlayerAds : IProfileComponent
{
	private readonly PlayerProfile profile;
	private readonly List<VideoEntryTO> videoEvents = new List<VideoEntryTO>();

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

	/// <summary>
	/// Offers the first video event of the config for this moment that is not already offered,
	/// and fires AdEventEvent for it. None while video ads are switched off or nothing is due.
	/// </summary>
	public TriggerVideoEventResult TriggerVideoEvent(VideoEventType eventType)
	{
		if (!FeatureFlags.VideoAds)
		{
			return TriggerVideoEventResult.None;
		}

		foreach (VideoEventTemplate template in GameConfigHandler.Instance.Data.VideoEventDatabase ?? new VideoEventTemplate[0])
		{
			if (template == null || template.Event != eventType || videoEvents.Exists(e => e.ActiveEvent == template.id))
			{
				continue;
			}

			var entry = new VideoEntryTO
			{
				Event = eventType,
				ActiveEvent = template.id,
				HasTimer = template.EventDuration > 0,
			};
			if (entry.HasTimer)
			{
				entry.UnixEventEndSecs = DateUtils.DateTimeToUnixSecs(ServerTime.Instance.GetCurrentTime()) + (int)template.EventDuration;
				videoEvents.Add(entry);
				profile.MarkDirty();
			}
			profile.EventBus.Fire(new AdEventEvent {VideoEntry = entry, VideoEvent = template});
			return TriggerVideoEventResult.Triggered;
		}
		return TriggerVideoEventResult.None;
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
		int now = DateUtils.DateTimeToUnixSecs(ServerTime.Instance.GetCurrentTime());
		if (videoEvents.RemoveAll(e => e.HasTimer && now >= e.UnixEventEndSecs) > 0)
		{
			profile.MarkDirty();
		}
	}

	public void ResetActiveEvent()
	{
		throw new NotImplementedException();
	}

	public void PopulateFromTO(UserProfileTO userProfile)
	{
		videoEvents.Clear();
		videoEvents.AddRange(userProfile.VideoEvents);
	}

	public void PopulateToTO(UserProfileTO userProfile)
	{
		userProfile.VideoEvents = videoEvents.ToArray();
	}

	public void Dispose()
	{
	}
}
