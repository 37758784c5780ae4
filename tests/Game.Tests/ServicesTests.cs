/*
 * Tests video ads, deep links, analytics events, local notifications and music on a game booted to
 * its menu. OnMenu starts each test on a new data folder, names the player and records every
 * printed log line. Tracked parses the logged analytics events into JSON for the asserts, and Run
 * wraps a coroutine for StartCoroutine. The notification and radio tests read the log lines or the
 * managers' state directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.torvinex.pangolin.config;
using MelvaRa;
using Newtonsoft.Json.Linq;
using RenviDex;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Game.Tests.GameBoot;

namespace Game.Tests
{
	/// <summary>
	/// Video ads, analytics, local notifications and music, each on a game started to its menu.
	/// </summary>
	public class ServicesTests
	{


		/// <summary>
		/// Starts the game on a new data folder, names the player and runs until the menu is idle;
		/// then runs the test with the lines the log printed, and resets the engine.
		/// </summary>
		static void OnMenu(Action<List<string>> test)
		{
			// A folder of its own for each test, so no test reads another's saved profile.
			string data = Path.Combine(Path.GetTempPath(), "services-" + Guid.NewGuid().ToString("N"));
			var log = new List<string>();
			Action<string> record = log.Add;
			// Subscribed before the launch, so lines printed while booting, such as session.start
			// and deep-link handling, are captured.
			Logger.LinePrinted += record;
			try
			{
				GameBoot.Launch(data);
				// Allows up to 900 frames for the name dialog, then types a name and confirms it
				// as a player would.
				RunUntil(() => UnityEngine.Object.FindObjectOfType<NameChangeDialog>() != null, 900);
				NameChangeDialog nameDialog = UnityEngine.Object.FindObjectOfType<NameChangeDialog>();
				nameDialog.NameInput.text = "Tester";
				nameDialog.ConfirmButton.ButtonObject.onClick.Invoke();
				// A resources view is taken as the sign that the menu is up.
				RunUntil(() => App.Instance.ResourcesView != null, 300);
				test(log);
			}
			finally
			{
				// Unsubscribed in the finally, so a failed test leaves no recorder attached for
				// the next one.
				Logger.LinePrinted -= record;
				EngineLoop.Reset();
				Directory.Delete(data, true);
			}
		}

		/// <summary>The parameters of each analytics event of the name that the log recorded.</summary>
		static List<JObject> Tracked(List<string> log, string eventName)
		{
			// The trailing space means an event name cannot match a longer name that shares its
			// prefix; the JSON parsed is everything after the marker.
			string marker = "[analytics] track " + eventName + " ";
			return log.Where(line => line.Contains(marker))
				.Select(line => JObject.Parse(line.Substring(line.IndexOf(marker) + marker.Length)))
				.ToList();
		}

		static IEnumerator Run(IEnumerator routine)
		{
			// Yields the routine as one nested step, so the coroutine runs it to its end.
			yield return routine;
		}

		[Fact]
		public void MenuVideoOffer_WatchedToTheEnd_AwardsItsChest()
		{
			OnMenu(log =>
			{
				RunUntil(() => UnityEngine.Object.FindObjectOfType<VideoPromptDialog>() != null, 300);
				VideoPromptDialog prompt = UnityEngine.Object.FindObjectOfType<VideoPromptDialog>();
				int gemsBefore = App.Instance.Profile.Resources.Get(ResourceType._gemstones);

				prompt.OnVideoAdButtonPressed();
				Assert.True(App.Instance.Ads.IsPlayingAd(AdsType.RewardedVideo));
				// Allows up to 35 seconds of frames for the ad to finish, then five more frames
				// for the reward to land.
				RunUntil(() => !App.Instance.Ads.IsPlayingAd(AdsType.RewardedVideo), 60 * 35);
				RunFrames(5);

				// The chest pays 200 gems.
				Assert.Equal(gemsBefore + 200, App.Instance.Profile.Resources.Get(ResourceType._gemstones));
				JObject complete = Assert.Single(Tracked(log, "ad.complete"));
				Assert.Equal("chest_video", (string)complete["attributes:ad_reward"]);
				// The currency paid shows in the video's award dialog, and is recorded.
				VideoAdCurrencyAwardDialog award = UnityEngine.Object.FindObjectOfType<VideoAdCurrencyAwardDialog>();
				Assert.Equal("200", award.transform.Find("RewardResourceSymbol/AmountLabel").GetComponent<UnityEngine.UI.Text>().text);
				JObject reward = Assert.Single(Tracked(log, "reward.receive"));
				Assert.Equal("_gemstones", (string)reward["attributes:ig_item"]);
				Assert.Equal("Currency", (string)reward["attributes:ig_item_group"]);
				Assert.Equal("VideoAd", (string)reward["attributes:reward_source"]);
				award.transform.Find("CloseButton").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
				Assert.True(award.IsClosed);
			});
		}

		[Fact]
		public void DeepLinks_AtLaunchAndWhileRunning_HandledEachTime_RedeemedOnce()
		{
			// Set before the launch so boot finds the link; cleared in the finally.
			Application.absoluteURL = "game://open?linkref=spring";
			try
			{
				OnMenu(log =>
				{
					// The launch link is handled once and redeemed once.
					Assert.Equal("spring", (string)Assert.Single(Tracked(log, "deeplinkhandled.success"))["attributes:linkref"]);
					Assert.Single(Tracked(log, "deeplinkredeem.success"));

					Application.ActivateDeepLink("not a link");
					Application.ActivateDeepLink("game://open?linkref=spring");
					Application.ActivateDeepLink("game://open?linkref=summer");
					// The launch link and the two valid links count as handled; the plain text is
					// logged as an error instead.
					Assert.Equal(3, Tracked(log, "deeplinkhandled.success").Count);
					// A repeated spring is handled but not redeemed again, so the redemptions are
					// spring from launch and then summer.
					Assert.Equal(new[] { "spring", "summer" }, Tracked(log, "deeplinkredeem.success").Select(e => (string)e["attributes:linkref"]));
					Assert.Contains(log, line => line.Contains("ERROR #" + ErrorCodes.DeepLinkError) && line.Contains("not a link"));

					// The next launch takes the last link again, and the saved profile knows it was followed.
					RunUntil(() => !App.Instance.ProfileUtil.NeedsSaving, 10);
					App.Instance.Restart();
					// The restart handles the link a fourth time, and the redeemed count staying
					// at 2 shows nothing was redeemed again.
					RunUntil(() => App.Instance != null && Tracked(log, "deeplinkhandled.success").Count == 4, 900);
					Assert.Equal(2, Tracked(log, "deeplinkredeem.success").Count);
				});
			}
			finally
			{
				Application.absoluteURL = "";
			}
		}

		[Fact]
		public void SessionStartAndPurchase_RecordedWithTheirParameters()
		{
			OnMenu(log =>
			{
				JObject start = Assert.Single(Tracked(log, "session.start"));
				Assert.Equal(App.Instance.Profile.LocalClide, (string)start["client:player_local_id"]);
				Assert.Equal("AppsFlyer", (string)start["attribution:provider"]);

				ShopItemTemplate item = GameConfigHandler.Instance.Data.GetShopItemById("shop_gems_1");
				PangolinAnalytics.TrackIGPurchase(item);
				JObject purchase = Assert.Single(Tracked(log, "ig.purchase"));
				Assert.Equal("shop_gems_1", (string)purchase["attributes:ig_item"]);
				Assert.Equal("ShopItem", (string)purchase["attributes:ig_item_group"]);
				// The gem balance is logged as text, and is compared as the balance's string form.
				Assert.Equal(App.Instance.Profile.Resources.Get(ResourceType.HARD_CURRENCY).ToString(), (string)purchase["attributes:ig_gem_balance"]);
			});
		}

		[Fact]
		public void RaceEnd_RecordedWithTheRaceParameters()
		{
			OnMenu(log =>
			{
				// Default settings, which the race-end event reports as the league mode.
				var settings = new com.torvinex.pangolin.RaceSettings();
				var session = new GameSessionModel(App.Instance.Profile, new PlayerBuffTemplate[0], settings);
				var vehicle = new VehicleModel();
				vehicle.InitModel(App.Instance.Profile.Garage.CurrentVehicle, null);
				// The race is built by hand with just a spawned player vehicle and a score
				// tracker; no strategies are set.
				session.PlayerSpawned(vehicle);
				session.ScoreTracking = new ScoreTracker(session, settings.ScoreStat);
				PangolinAnalytics.TrackRaceEnd(session);

				JObject raceEnd = Assert.Single(Tracked(log, "race.end"));
				Assert.Equal(session.RaceID.ToString(), (string)raceEnd["attributes:race_id"]);
				Assert.Equal("league", (string)raceEnd["attributes:race_mode"]);
				Assert.Equal(App.Instance.Profile.Garage.CurrentVehicle.Template, (string)raceEnd["attributes:vehicle_id"]);
			});
		}

		[Fact]
		public void Reschedule_SchedulesConfigAndEventNotifications_AndCancelsTheEarlierOnes()
		{
			OnMenu(log =>
			{
				// Cleared so only the lines from this reschedule are counted.
				log.Clear();
				App.Instance.StartCoroutine(Run(PangolinNotifications.RescheduleAll()));
				RunFrames(3);
				List<string> first = log.Where(line => line.Contains("[LocalNotification] scheduled")).ToList();
				Assert.Contains(first, line => line.Contains("tracking: notification_comeback")
					&& line.Contains("title: Your car is waiting message: Come back and race!"));
				Assert.Contains(first, line => line.Contains("tracking: event_2"));
				// The notification id is the fourth space-separated word of each scheduled line.
				List<string> firstIds = first.Select(line => line.Split(' ')[3]).ToList();

				log.Clear();
				App.Instance.StartCoroutine(Run(PangolinNotifications.RescheduleAll()));
				RunFrames(3);
				List<string> cancelled = log.Where(line => line.Contains("[LocalNotification] cancelled"))
					.Select(line => line.Split(' ')[3]).ToList();
				// The second reschedule cancels exactly the ids the first one scheduled, in any
				// order.
				Assert.Equal(firstIds.OrderBy(id => id), cancelled.OrderBy(id => id));
				// It then schedules as many notifications as the first reschedule did.
				Assert.Equal(first.Count, log.Count(line => line.Contains("[LocalNotification] scheduled")));
			});
		}

		[Fact]
		public void Reschedule_WithAConfigWithoutHolidays_StillSchedulesTheConfigNotifications()
		{
			OnMenu(log =>
			{
				GameConfig config = GameConfigHandler.Instance.Data;
				HolidayConfig[] shipped = config.holidays;
				try
				{
					// Removing the holidays must still leave the config's own notifications
					// scheduled; the finally puts the holidays back.
					config.holidays = null;
					log.Clear();
					App.Instance.StartCoroutine(Run(PangolinNotifications.RescheduleAll()));
					RunFrames(3);
					Assert.Contains(log, line => line.Contains("[LocalNotification] scheduled") && line.Contains("tracking: notification_comeback"));
				}
				finally
				{
					config.holidays = shipped;
				}
			});
		}

		[Fact]
		public void Radio_PlaysStationsWithoutTheExpiredTrack()
		{
			OnMenu(log =>
			{
				Station station = App.Instance.RadioManager.CurrentStation;
				// The station lists only Track 1 and Track 2, and the first of them is playing.
				Assert.Equal(new[] {"Track 1", "Track 2"}, station.Tracks.Select(t => t.Name));
				Assert.Equal("Track 1", App.Instance.RadioManager.CurrentTrack.Name);
			});
		}

		[Fact]
		public void AppleMusicUpsell_OnADeviceWithoutAppleMusic_OpensTheUpsellPage()
		{
			OnMenu(log =>
			{
				// The music service is not available on this device, so the request completes and
				// logs that it is opening the upsell URL from the music config.
				SAAppleMusic.RequestAppleMusicAuthOrUpsell();

				Assert.Equal(eAppleMusicInitialisationStatus.COMPLETE, SAAppleMusic.InitialisationStatus);
				Assert.Equal(eAppleMusicStatus.APPLE_MUSIC_NOT_AVAILABLE, SAAppleMusic.AppleMusicStatus);
				Assert.Contains(log, line => line.Contains("Opening upsell URL " + GameConfigHandler.Instance.Data.MusicConfig.AppleMusicUpsellUrl));
			});
		}
	}
}
