using System;
using System.Collections.Generic;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.model;
using UnityEngine;

/// <summary>
/// Profile part for the video ad events offered to the player. A video event of the config is
/// offered at the moment it names; one with a duration stays offered, and is not offered again,
/// until its end time (server time) has passed.
/// </summary>
public class PlayerAds : IProfileComponent
{
	private readonly PlayerProfile profile;
	private readonly List<VideoEntryTO> videoEvents = new List<VideoEntryTO>();

	/// <summary>
	/// The event last offered, which WatchVideo plays for; null when none is.
	/// </summary>
	private VideoEventTemplate activeTemplate;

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
			if (template == null || template.Trigger != eventType || videoEvents.Exists(e => e.ActiveEvent == template.id))
			{
				continue;
			}

			var entry = new VideoEntryTO
			{
				Event = template.Event,
				ActiveEvent = template.id,
				HasTimer = template.EventDuration > 0,
			};
			if (entry.HasTimer)
			{
				entry.UnixEventEndSecs = DateUtils.DateTimeToUnixSecs(ServerTime.Instance.GetCurrentTime()) + (int)template.EventDuration;
				videoEvents.Add(entry);
				profile.MarkDirty();
			}
			// An interstitial is played rather than offered, so an offer made before it stays offered.
			if (!template.IsInterstitial)
			{
				activeTemplate = template;
			}
			PangolinAnalytics.TrackAdOffer(template.IsInterstitial ? AdsType.Interstitial : AdsType.RewardedVideo, template.EventDuration > 0 ? template.EventDuration : 0, template.Reward != null ? template.Reward.id : null);
			profile.EventBus.Fire(new AdEventEvent {VideoEntry = entry, VideoEvent = template});
			return TriggerVideoEventResult.Triggered;
		}
		return TriggerVideoEventResult.None;
	}

	/// <summary>
	/// True when an interstitial plays; sponsorAnim is the sponsor animation on the reward overlay,
	/// which plays once the interstitial has ended and is then removed.
	/// </summary>
	public bool WatchInterstitial(out UIAnimSequence sponsorAnim)
	{
		IAds ads = App.Instance.Ads;
		RootUI rootUI = App.Instance.RootUI;
		UIAnimSequence anim = rootUI.AddPrefabToLayer(Resources.Load<UIAnimSequence>("UIPrefabs/SponsorAnim"), rootUI.RewardOverlayLayer);
		sponsorAnim = anim;
		Action<AdsType, AdsResult> onResult = null;
		onResult = (type, result) =>
		{
			if (type == AdsType.Interstitial)
			{
				ads.OnAdResult.RemoveListener(onResult);
				anim.OnTriggerSequence(() => UnityEngine.Object.Destroy(anim.gameObject));
			}
		};
		ads.OnAdResult.AddListener(onResult);
		if (!ads.PlayAd(AdsType.Interstitial))
		{
			ads.OnAdResult.RemoveListener(onResult);
			UnityEngine.Object.Destroy(anim.gameObject);
			return false;
		}
		return true;
	}

	/// <summary>
	/// Plays a rewarded video for the offered event; when it is watched to the end the event's
	/// reward is given: a chest of no chest type reward by reward, each currency shown in a
	/// VideoAdCurrencyAwardDialog, and another chest awarded as a chest. The offer is used up
	/// either way.
	/// </summary>
	public void WatchVideo()
	{
		VideoEventTemplate template = activeTemplate;
		if (template == null)
		{
			Logger.WarnCh("VideoAds", "WatchVideo with no video event offered");
			return;
		}

		IAds ads = App.Instance.Ads;
		Action<AdsType, AdsResult> onResult = null;
		onResult = (type, result) =>
		{
			if (type != AdsType.RewardedVideo)
			{
				return;
			}
			ads.OnAdResult.RemoveListener(onResult);
			Logger.InfoCh("VideoAds", "Video for", template.id, "ended:", result);
			if (result == AdsResult.Success)
			{
				PangolinAnalytics.TrackAdComplete(AdsType.RewardedVideo, template.EventDuration > 0 ? template.EventDuration : 0, template.Reward != null ? template.Reward.id : null);
				if (template.Reward != null && template.Reward.chestType == ChestType.None)
				{
					foreach (Reward reward in template.Reward.GetRewards())
					{
						profile.Rewards.ApplyReward(reward, "VideoAd", RewardTerminal.VideoAd);
						ICurrencyReward currency = reward.AsCurrencyReward();
						if (currency != null)
						{
							VideoAdCurrencyAwardDialog dialog = App.Instance.RootUI.AddDialogPrefab(Resources.Load<VideoAdCurrencyAwardDialog>("UIPrefabs/VideoAdCurrencyAwardDialog"));
							dialog.Set(currency.Currency.type, currency.GetModifiedRewardAmount(profile.Resources.LevelConfig));
						}
					}
				}
				else if (template.Reward != null)
				{
					profile.Rewards.AwardChest(template.Reward, "VideoAd", RewardTerminal.VideoAd, false, true);
				}
			}
		};

		ResetActiveEvent();
		ads.OnAdResult.AddListener(onResult);
		if (!ads.PlayAd(AdsType.RewardedVideo))
		{
			ads.OnAdResult.RemoveListener(onResult);
		}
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

	/// <summary>
	/// Drops the offered event; a timed one stays recorded until its end time.
	/// </summary>
	public void ResetActiveEvent()
	{
		activeTemplate = null;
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
