/*
 * Rebuilds the whole set of device notifications from game config and the player's profile.
 * Service is polled and, every 30 seconds, starts RescheduleAll as a coroutine. That coroutine
 * clears every pending notification, then schedules event-start, holiday and config-driven
 * notifications. It then calls FinishedAddingNotifications so the stored ids are saved. Each
 * source produces a target time. Past times are dropped. Each surviving payload is checked,
 * translated and handed to Notifications.EnqueueNotification.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;
using com.torvinex.pangolin.util;

public static class PangolinNotifications
{
	/// <summary>
	/// Pooled lists that are filled and released on every reschedule, so no new lists are allocated
	/// each time.
	/// </summary>
	static private readonly ListPool<EventTemplate> eventLists = new  ListPool<EventTemplate>(preAllocationSize: 1, paddingSize: 4);
	static private readonly ListPool<HolidayConfig> holidayConfigPool = new ListPool<HolidayConfig>(preAllocationSize: 1, paddingSize: 4);
	static private SARandom random;

	/// <summary>
	/// The first reschedule happens 30 seconds after this class is first used.
	/// </summary>
	static private DateTime nextCheck = DateTime.Now.AddSeconds(30);

	public static void Service()
	{
		var now = DateTime.Now;
		if (now > nextCheck)
		{
			App.Instance.StartProfiledCoroutine("RescheduleNotifications", RescheduleAll());
			nextCheck = DateTime.Now.AddSeconds(30);
		}
	}

	public static IEnumerator RescheduleAll()
	{
		Notifications.ClearLocalNotifications();
		// Waits one frame after cancelling before scheduling again.
		yield return null;

		ScheduleEventNotifications();
		ScheduleHolidayNotifications();

		// Each config yields at most one time. A config whose requirement fails, or whose case
		// sets no time, schedules nothing.
		LocalNotificationConfig[] configs = GameConfigHandler.Instance.Data.LocalNotifications;
		for (int i = 0; i < configs.Length; ++i)
		{
			LocalNotificationConfig config = configs[i];

			if(!Logic.Requirements.Requirements.IsValid(config.requirement, App.Instance.Profile))
			{
				continue;
			}

			DateTime? notificationTime = null;
			switch (config.eventType)
			{
				case LocalNotificationType.NON_RECURRING_OFFSET:
					var now = DateTime.UtcNow;
					notificationTime = now.AddSeconds(config.offset);
					break;
				case LocalNotificationType.NON_RECURRING_ABSOLUTE:
					notificationTime = DateUtils.UnixMsToDateTime(config.scheduleTimeMsecs);
					break;
				case LocalNotificationType.EVENT_RECHARGED:
					if (App.HasProfile)
					{
						var rechargeTime = App.Instance.Profile.Resources.CalculateTimeKeysRecharged();
						// The recharge time is converted from server time to local time before the
						// future check and the offset are applied. A recharge time already in the
						// past schedules nothing.
						rechargeTime = ServerTime.Instance.ServerToLocalTime(rechargeTime);

						if (rechargeTime.Ticks > DateTime.UtcNow.Ticks)
						{
							notificationTime = rechargeTime.AddSeconds(config.offset);
						}
					}
					break;
				case LocalNotificationType.MISSIONS_RECHARGED:
					if (App.HasProfile)
					{
						var rechargeTime = App.Instance.Profile.Missions.CalculateTimeJobsRecharged();
						rechargeTime = ServerTime.Instance.ServerToLocalTime(rechargeTime);

						if (rechargeTime.Ticks > DateTime.UtcNow.Ticks)
						{
							notificationTime = rechargeTime.AddSeconds(config.offset);
						}
					}
					break;
				case LocalNotificationType.NEARLY_EXPIRED_SHOP_OFFER:
					if (App.HasProfile)
					{
						var shop = App.Instance.GetCurrentPlayerShop();
						var nearlyExpiry = shop.GetNextExpiryTime();
						// DateTime.MaxValue means no offer expires. The check runs first, so
						// AddSeconds is never called on MaxValue, where it would throw. When the
						// offer is still ahead, the time is recorded on the shop; otherwise the
						// shop's recorded time is reset.
						if (nearlyExpiry < DateTime.MaxValue && nearlyExpiry.AddSeconds(config.offset) > DateTime.UtcNow)
						{
							notificationTime = nearlyExpiry.AddSeconds(config.offset);
							shop.SetNextOfferNotificationTime(notificationTime.Value);
						}
						else
						{
							shop.ResetNextOfferNotificationTime();
						}
					}
					break;
			}

			if (notificationTime.HasValue)
			{
				ScheduleNotification(config, notificationTime.Value);
			}
		}

		Notifications.FinishedAddingNotifications();
	}

	private static void ScheduleEventNotifications()
	{
		if (!App.HasProfile)
		{
			return;
		}

		PlayerEvents playerEvents = App.Instance.Profile.Events;
		int numNotifications = GameConfigHandler.Instance.Data.SystemConfig.numFutureEventNotificationsToSchedule;
		List<EventTemplate> eventsAfterTime = eventLists.Get(numNotifications);
		// Fills the pooled list with up to numNotifications events starting after now.
		GameConfigHandler.Instance.GetNextEventsFrom(DateTime.UtcNow, numNotifications, eventsAfterTime);        
        foreach (EventTemplate eventTemplate in eventsAfterTime)
		{
			// check event unlock state
			if (playerEvents.IsEventValid(eventTemplate))
			{
                // Start notifications are only scheduled for events that are valid for this
                // player, at offsets before the event's start date.
                ScheduleNotificationsBefore(eventTemplate.startNotifications, eventTemplate.startNotificationTimesMsecs, eventTemplate.StartDate, eventTemplate.id);
            }
		}
        eventLists.Release(eventsAfterTime);
	}

	private static void ScheduleHolidayNotifications()
	{
		if (!App.HasProfile)
		{
			return;
		}

		PlayerProfile profile = App.Instance.Profile;
		int numNotifications = GameConfigHandler.Instance.Data.SystemConfig.numFutureHolidayNotificationsToSchedule;
		List<HolidayConfig> holidays = holidayConfigPool.Get( numNotifications );
		GameConfigHandler.Instance.GetNextHolidaysFrom(DateTime.UtcNow, numNotifications, holidays);        
        foreach (HolidayConfig holiday in holidays)
		{
			// check event unlock state
			if (profile.Holidays.IsValidHoliday(holiday))
			{
				// Registration notifications are scheduled before the holiday's start date as
				// computed for this profile.
				DateTime startDate = com.torvinex.pangolin.Util.HolidayConfigExtensions.GetHolidayStartFor(holiday, profile.ServerClide);
				LocalNotificationPayloadTemplate[] notifications = holiday.flavour.registrationNotifications;
				long[] notificationTimes = holiday.timings.registrationNotificationsMsecs;
				ScheduleNotificationsBefore(notifications, notificationTimes, startDate, holiday.id);
			}
		}
		holidayConfigPool.Release(holidays);

		// Only the latest holiday gets leaderboard-end notifications, plus one rewards
		// notification at the leaderboard end time plus the stabilization delay.
		var currentHoliday = profile.Holidays.GetLatestHoliday();
		if (currentHoliday != null)
		{
			var endTime = profile.Holidays.LeaderboardGroupEndTime;
			LocalNotificationPayloadTemplate[] notificationsBefore = currentHoliday.flavour.leaderboardEndNotifications;
			long[] notificationTimesBefore = currentHoliday.timings.leaderboardEndNotificationsMsecs;
			ScheduleNotificationsBefore(notificationsBefore, notificationTimesBefore, endTime, currentHoliday.id);

			var notificationAtStabilization = currentHoliday.flavour.rewardsReadyNotification;
			if (notificationAtStabilization != null && notificationAtStabilization.payload != null)
			{
				var stabilizationTime = profile.Holidays.LeaderboardGroupEndTime.Add(currentHoliday.timings.leaderboardStabilization);
				if (stabilizationTime > DateTime.UtcNow)
				{
					ScheduleNotification(notificationAtStabilization.payload, stabilizationTime, currentHoliday.id);
				}
			}

		}
	}

	/// <summary>
	/// Pairs payloads and offsets by index, and stops at the shorter array.
	/// </summary>
	private static void ScheduleNotificationsBefore(LocalNotificationPayloadTemplate[] payloads, long[] offsetsBefore, DateTime eventTime, string trackingName)
	{
		// longest array has to correspond to the shortest array
		int count = Math.Min(payloads.Length, offsetsBefore.Length);
		for (int i = 0; i < count; i++)
		{
			LocalNotificationPayloadTemplate payloadTemplate = payloads[i];
			if (payloadTemplate.payload == null)
			{
				// This should no longer happen
				continue;
			}
			// Offsets are milliseconds before eventTime. For example, an offset of 3600000 before
			// a 12:00 start gives 11:00. Only times still in the future are scheduled.
			DateTime date = eventTime.AddMilliseconds(-offsetsBefore[i]);
			if (date > DateTime.UtcNow)
			{
				ScheduleNotification(payloadTemplate.payload, date, trackingName);
			}
		}
	}

	public static void ScheduleNotification(LocalNotificationConfig config, DateTime notificationTime)
	{
		// Created once, on the first call, with a seed from the current tick count cast to int.
		if (random == null)
		{
			// Not Random.Range, that's thread safe
			var seed = DateTime.UtcNow.Ticks;
			random = new SARandom((int) seed);
		}
		// Picks one payload at random from those whose requirement passes for the current profile.
		// The config id becomes the tracking name.
		var payload = config.payloads.GetRandomElement( p => Logic.Requirements.Requirements.IsValid(p.requirement, App.Instance.Profile) );
		if (payload != null)
		{
			ScheduleNotification(payload, notificationTime, config.id);
		}
		else
		{
			Logger.WarnCh("DeviceNotifications", "ScheduleNotification", config.id, "no payload");		
		}
	}

	/// <summary>
	/// A payload is skipped with a warning unless its Android body, Android headline and iOS body
	/// are all set. The payload's icon fills both the icon and the image fields.
	/// </summary>
	private static void ScheduleNotification(LocalNotificationPayload payload, DateTime notificationTime, string trackingName)
	{
		if (payload.androidBody == null)
		{
			Logger.WarnCh("DeviceNotifications", "Skipping notification", payload.id, "because no androidBody");
			return;
		}
		if (payload.androidHeadline == null)
		{
			Logger.WarnCh("DeviceNotifications", "Skipping notification", payload.id, "because no androidHeadline");
			return;
		}
		if (payload.iosBody == null)
		{
			Logger.WarnCh("DeviceNotifications", "Skipping notification", payload.id, "because no iosBody");
			return;
		}

		Notifications.EnqueueNotification(new NotificationParameters
		{
			notificationTime  = notificationTime,
			androidBody       = Lang.Tran(payload.androidBody),
			androidTitle      = Lang.Tran(payload.androidHeadline),
			trackingName	  = trackingName,
			iosBody           = Lang.Tran(payload.iosBody),
			icon              = payload.icon,
			image             = payload.icon,
			backgroundColour = UnityStringUtils.GetColor32FromHexString(payload.backgroundColour),
			actions = payload.actions
		});
	}
}
