using System;
using System.Collections;
using com.torvinex.eventbus;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.model;
using com.torvinex.pangolin.Util;
using UnityEngine;

/// <summary>
/// App's sibling component that follows the holiday events: holiday mode and reward claims.
/// </summary>
public class AppHolidays : MonoBehaviour
{
	private EventBus bus;
	private IPangolinCoroutineRunner runner;
	private bool claimQueued;

	/// <summary>
	/// Follows the bus's holiday mode requests; the menus start out of holiday mode.
	/// </summary>
	public void Init(EventBus bus, IPangolinCoroutineRunner runner)
	{
		this.bus = bus;
		this.runner = runner;
		this.bus.AddListener<SetHolidayMode>(this.OnSetHolidayMode, this.gameObject);
		this.bus.AddListener<LoadEvent>(this.OnProfileLoaded, this.gameObject);
		this.bus.AddListener<HolidayStateChange>(this.OnHolidayStateChange, this.gameObject);
	}

	/// <summary>
	/// Each loaded profile's holidays fire their state changes until that profile is disposed.
	/// </summary>
	private void OnProfileLoaded(LoadEvent e)
	{
		runner.StartProfiledCoroutine("HolidayEventFirer", e.profile.Holidays.EventFirerTask(PlayerProfile.TimeProvider));
	}

	/// <summary>
	/// While the player's holiday runs, the holiday board is kept up to date with the player's
	/// leaderboard group.
	/// </summary>
	private void OnHolidayStateChange(HolidayStateChange e)
	{
		if (e.newState == HolidayState.Running && App.Instance.Profile != null)
		{
			runner.StartProfiledCoroutine("HolidayLeaderboardUpdater", App.Instance.Profile.Holidays.LeaderboardUpdaterTask(App.Instance.Network, PlayerProfile.TimeProvider, e.holiday));
		}
	}

	private void OnSetHolidayMode(SetHolidayMode e)
	{
		this.InHolidayMode = e.inHolidayMode;
	}

	/// <summary>
	/// True while the menus show the holiday event (its shop, currencies and menu).
	/// </summary>
	public bool InHolidayMode { get; private set; }

	/// <summary>
	/// Queues the claim of a finished holiday's rewards, once.
	/// </summary>
	public void TryEnqueueClaimRewardTask()
	{
		if (claimQueued)
		{
			return;
		}
		claimQueued = true;
		runner.StartProfiledCoroutine("ClaimHolidayReward", ClaimRewardTask());
	}

	/// <summary>
	/// Gives the reward tier of the player's rank on the holiday leaderboard (the zero-based
	/// position plus one) and announces the claim, so RewardHandler shows it. The claim is marked
	/// even when the rank is in no tier.
	/// </summary>
	private IEnumerator ClaimRewardTask()
	{
		yield return null;
		claimQueued = false;
		PlayerProfile profile = App.Instance.Profile;
		IPlayerHolidays holidays = profile.Holidays;
		HolidayConfig holiday = Array.Find(GameConfigHandler.Instance.Data.holidays ?? new HolidayConfig[0], holidays.IsRegisteredFor);
		if (holiday == null || !holidays.HaveHolidayToClaim(profile.Time.GetUtcNow()))
		{
			yield break;
		}
		int tierIndex = holiday.FindTierIndexForRank(holidays.LeaderboardPosition + 1);
		holidays.MarkRewardsClaimed();
		if (tierIndex >= 0)
		{
			holidays.ApplyTierRewards(holiday, tierIndex);
			bus.Fire(new HolidayRewardsClaimed { holiday = holiday, tierIndex = tierIndex, rewardTier = holiday.mechanics.rewardTiers[tierIndex] });
		}
	}
}
