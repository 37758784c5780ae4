/*
 * Plays whole races from the main menu through the game's own UI. BootToMenu launches on a
 * temporary folder, and StartRace presses Play and taps the starting HUD. Die aims the pointer at
 * the first enemy until the session leaves Playing, and FinishRace checks the mission and results
 * screens and then clicks back to the menu. Tests compare HUD labels with the session model, and
 * the profile's resources and stats before and after a race. Several tests seed UnityEngine.Random
 * with 1 so the spawns repeat, and those that edit shared config templates restore them in
 * finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.torvinex.pangolin;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.model;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;
using static Game.Tests.GameBoot;

namespace Game.Tests
{
	/// <summary>
	/// A race played from the main menu's play button through the HUDs and back to the menu.
	/// </summary>
	public class HudTests
	{
		/// <summary>
		/// Launches and runs up to 900 frames, accepting the terms each frame, until a MainMenu
		/// exists; a failure names the moment as menu.
		/// </summary>
		static void BootToMenu(string data)
		{
			GameBoot.Launch(data);
			RunUntil(() => UnityEngine.Object.FindObjectOfType<MainMenu>() != null, 900, "menu");
		}

		/// <summary>Names the new player in the name dialog, which holds the menu's sequences and
		/// the tutorial while it is open.</summary>
		static void TypeName()
		{
			// Waits up to 300 frames for the dialog, then types the name and confirms, without
			// waiting for the dialog to close.
			RunUntil(() => UnityEngine.Object.FindObjectOfType<NameChangeDialog>() != null, 300, "name dialog");
			NameChangeDialog dialog = UnityEngine.Object.FindObjectOfType<NameChangeDialog>();
			dialog.NameInput.text = "Tester";
			dialog.ConfirmButton.ButtonObject.onClick.Invoke();
		}

		/// <summary>The menu's play button, then (after what the player does on the starting HUD)
		/// the starting HUD's tap.</summary>
		internal static GameSessionModel StartRace(Action<StartingHUD> onStartingHud = null)
		{
			// After Play, the wait also requires the session to be in Starting with no UI
			// transition running, so the tap lands on a settled screen.
			UnityEngine.Object.FindObjectOfType<MainMenu>().PlayButton.onClick.Invoke();
			RunUntil(() => UnityEngine.Object.FindObjectOfType<StartingHUD>() != null && App.Instance.GameRunner != null && App.Instance.GameRunner.GameSession != null && App.Instance.GameRunner.GameSession.State == GameSessionModel.GameState.Starting && !App.Instance.RootUI.Transitions.Transitioning, 300, "starting HUD");
			GameSessionModel session = App.Instance.GameRunner.GameSession;
			// The callback runs while the session is still in Starting, before the tap.
			if (onStartingHud != null)
			{
				onStartingHud(UnityEngine.Object.FindObjectOfType<StartingHUD>());
			}
			// The tap is a direct OnPointerDown call, and the state must already be Playing with
			// no frame run in between.
			UnityEngine.Object.FindObjectOfType<StartingHUD>().OnPointerDown(new PointerEventData());
			Assert.Equal(GameSessionModel.GameState.Playing, session.State);
			return session;
		}

		/// <summary>Sits in front of the enemies until the player dies.</summary>
		static void Die(GameSessionModel session, int seconds = 180)
		{
			// Each frame aims the pointer at the first enemy's lane, position / 935 + 0.5 times
			// Screen.width, or at the middle when there is no enemy. The default 180 seconds
			// allows 10,800 frames.
			RunUntil(() =>
			{
				var enemy = session.Vehicles.Find(v => v.Team == Teams.Enemy);
				Input.SetPointer(true, new Vector3((enemy != null ? enemy.Runner.Position / 935f + 0.5f : 0.5f) * Screen.width, 0f, 0f));
				return session.State != GameSessionModel.GameState.Playing;
			}, 60 * seconds, "death");
			// Releases the pointer so later frames do not keep steering.
			Input.SetPointer(false, Vector3.zero);
		}

		/// <summary>The results screen to its end (and what the player does there), then back at
		/// the menu; gives back the XP panel's rows (name, XP) and its total.</summary>
		internal static List<string> FinishRace(GameSessionModel session, Action<FinishedHUD> onResults = null)
		{
			// Up to 1200 frames for the Finished state and its HUD.
			RunUntil(() => session.State == GameSessionModel.GameState.Finished && UnityEngine.Object.FindObjectOfType<FinishedHUD>() != null, 60 * 20, "results");
			var finished = UnityEngine.Object.FindObjectOfType<FinishedHUD>();
			// The mission screen before it showed the star count and each active mission's progress.
			MissionHUD missions = finished.transform.parent.GetComponentsInChildren<MissionHUD>(true).Single();
			Assert.Equal(session.Player.Resources.Get(ResourceType.MissionStar).ToString(), missions.MissionStar.MissionObject.StarsLabel.text);
			Assert.NotEmpty(missions.MissionDisplay.MissionObject.GetComponentsInChildren<UnityEngine.UI.Text>(true));
			// Every row must read current / target with only digits and commas, such as 1,250 /
			// 2,000.
			Assert.All(missions.MissionDisplay.MissionObject.GetComponentsInChildren<UnityEngine.UI.Text>(true), row => Assert.Matches(@"^[\d,]+ / [\d,]+$", row.text));
			RunUntil(() => finished.ScoreResults.IsComplete, 60 * 10, "score results");
			// The score label must show the session's total through the game's own comma
			// shortening.
			Assert.Equal(ScoreTracker.GetCommaShortenedScore(session.TotalScore), finished.transform.Find("ScoreResults/ScoreLabel").GetComponent<UnityEngine.UI.Text>().text);
			if (onResults != null)
			{
				onResults(finished);
			}
			// Rows are read with inactive ones included, each as its name, a space and its XP
			// label; the total label is added last.
			var xpShown = new List<string>();
			foreach (LeaderboardPlayer row in finished.transform.Find("ExperienceResults/Rows").GetComponentsInChildren<LeaderboardPlayer>(true))
			{
				xpShown.Add(row.NameLabel.text + " " + row.ScoreLabel.text);
			}
			xpShown.Add(finished.transform.Find("ExperienceResults/TotalXPLabel").GetComponent<UnityEngine.UI.Text>().text);
			// The results screen's button, bound to FinishedHUD.Finished in the prefab.
			finished.transform.Find("ScoreResults/ResultsButton").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
			// An interstitial, when one plays, holds the session for its length.
			RunUntil(() => UnityEngine.Object.FindObjectOfType<MainMenu>() != null && App.Instance.GameRunner == null, 60 * 35, "back at the menu");
			return xpShown;
		}

		[Fact]
		public void RaceFromTheMenuLetsTheCountdownRunOutAndComesBackWithItsGains()
		{
			// Every logged line is collected, so the HUD order and the results line can be checked
			// after the race.
			string data = Path.Combine(Path.GetTempPath(), "hud-" + Guid.NewGuid().ToString("N"));
			var log = new List<string>();
			Action<string> record = log.Add;
			Logger.LinePrinted += record;
			try
			{
				// The race's spawns are random: a fixed seed plays the same race whatever ran before.
				UnityEngine.Random.InitState(1);
				BootToMenu(data);
				PlayerProfile player = App.Instance.Profile;
				// Counts taken before the race, to compare with the ones after it.
				long races = player.Stats.Get(StatType.RACES_COMPLETED);
				int gems = player.Resources.Get(ResourceType._gemstones);
				int xp = player.Resources.Get(ResourceType.XP);

				GameSessionModel session = StartRace();
				// The playing HUD shows the score and the rival as they change.
				PlayingHUD playing = UnityEngine.Object.FindObjectOfType<PlayingHUD>();
				// Up to 1800 frames for a positive score shown in N0 format, with group separators
				// and no decimals.
				RunUntil(() => session.RivalTracking.PlayerScore > 0 && playing.Player.ScoreLabel.text == session.RivalTracking.PlayerScore.ToString("N0"), 60 * 30, "score shown");
				Assert.Equal(session.RivalTracking.CurrentRival.Name, playing.ActiveTarget.NameLabel.text);
				// Its coin counter counts the race's coins as they are picked up.
				RunUntil(() => session.SessionResources.Get(ResourceType._gemstones) > 0 && playing.CashLabel.text == StringUtils.AddCommasToNumber(session.SessionResources.Get(ResourceType._gemstones)), 60 * 30, "coins shown");
				// The pointer aims at the enemies until the player dies.
				Die(session);
				// The results offer the run-end video, then play the interstitial over it.
				VideoPromptDialog offer = null;
				List<string> xpShown = FinishRace(session, hud =>
				{
					// The offer and the interstitial must both appear within 60 frames.
					RunUntil(() => (offer = UnityEngine.Object.FindObjectOfType<VideoPromptDialog>()) != null && App.Instance.Ads.IsPlayingAd(AdsType.Interstitial), 60, "run-end offer and interstitial");
				});

				// The currency picked up in the race is the profile's.
				Assert.True(session.SessionResources.Get(ResourceType._gemstones) > 0);
				// The profile gained exactly the gems the race picked up.
				Assert.Equal(gems + session.SessionResources.Get(ResourceType._gemstones), player.Resources.Get(ResourceType._gemstones));

				// The rivals passed gave XP: the results screen lists it, and it is the profile's once.
				Assert.NotEmpty(session.RivalsBeaten);
				// The expected panel is rebuilt from the session: one row per beaten rival with
				// its XP, an XP row only when XPRival.XP is above zero, then the total. With
				// rivals worth 100 and 250 and an XPRival of 50, the rows are A 100, B 250, XP 50
				// and 400.
				var rows = new List<string>();
				int earned = session.XPRival.XP;
				foreach (GameSessionModel.RivalBeaten rival in session.RivalsBeaten)
				{
					rows.Add(rival.EntryModel.Name + " " + rival.XP.ToString("N0"));
					earned += rival.XP;
				}
				if (session.XPRival.XP > 0)
				{
					rows.Add("XP " + session.XPRival.XP.ToString("N0"));
				}
				rows.Add(earned.ToString("N0"));
				Assert.Equal(rows, xpShown);
				// The session recorded exactly that XP, and the profile gained it once, not twice.
				Assert.Equal(earned, session.SessionResources.Get(ResourceType.XP));
				Assert.Equal(xp + earned, player.Resources.Get(ResourceType.XP));
				Assert.Contains(log, l => l.Contains("Results shown: ExperienceResults"));

				Assert.Equal(races + 1, player.Stats.Get(StatType.RACES_COMPLETED));

				// Once back at the menu the run-end video is still offered; watched, it pays its
				// reward in its dialog.
				Assert.False(offer.IsClosed);
				// Read again here, so only the video's reward is measured.
				gems = player.Resources.Get(ResourceType._gemstones);
				offer.OnVideoAdButtonPressed();
				// Up to 2100 frames for the ad to end and the award dialog to open.
				RunUntil(() => UnityEngine.Object.FindObjectOfType<VideoAdCurrencyAwardDialog>() != null, 60 * 35, "video award");
				// The award is exactly 200 gems.
				Assert.Equal(gems + 200, player.Resources.Get(ResourceType._gemstones));
				Assert.True(player.Stats.Get(StatType.HighScore) > 0);
				// Checks the HUDs in order. Each search starts at the previous HUD's line, and
				// next > shown needs a later line, so a HUD logged only before the one ahead of it
				// fails.
				int shown = log.FindIndex(l => l.Contains("HUD shown: StartingHUD"));
				Assert.True(shown >= 0);
				foreach (string hud in new[] { "PlayingHUD", "ContinueHUD", "MissionHUD", "FinishedHUD" })
				{
					int next = log.FindIndex(shown, l => l.Contains("HUD shown: " + hud));
					Assert.True(next > shown, hud + " not shown in turn");
					shown = next;
				}
			}
			finally
			{
				// Unsubscribed in finally, so later tests do not add to this list.
				Logger.LinePrinted -= record;
				Input.SetPointer(false, Vector3.zero);
				EngineLoop.Reset();
				Directory.Delete(data, true);
			}
		}

		[Fact]
		public void LevelReachedInARaceShowsItsDialogOnceTheRaceIsOver()
		{
			string data = Path.Combine(Path.GetTempPath(), "hud-" + Guid.NewGuid().ToString("N"));
			try
			{
				UnityEngine.Random.InitState(1);
				BootToMenu(data);
				TypeName();
				PlayerProfile player = App.Instance.Profile;
				// The queue is static: level-ups of earlier tests' players may still be on it.
				LevelUpDialog.LevelEventQueue.Clear();
				// Adds one less XP than level 2's XpRequired, leaving the rest of the way to level
				// 2 to the XP earned while racing.
				player.Resources.Add(ResourceType.XP, player.Resources.GetLevel(2).XpRequired - 1, false, false, RewardTerminal.DefaultRaceReward);

				GameSessionModel session = StartRace();
				// Up to 3600 frames of racing for the level to be reached.
				RunUntil(() => player.Resources.Level == 2, 60 * 60, "level reached");
				RunFrames(30);
				// No dialog appears during the race, even 30 frames after the level was reached.
				Assert.Null(UnityEngine.Object.FindObjectOfType<LevelUpDialog>());
				// Killing the player ends the race without steering into the enemies.
				session.PlayerVehicle.Health.Kill(new DamageSource(), true);
				FinishRace(session);

				// It comes after the run-end video offer, turned down here.
				LevelUpDialog dialog = null;
				// Each frame cancels an open run-end offer, and the dialog counts only once it
				// shows a level above zero.
				RunUntil(() =>
				{
					VideoPromptDialog offer = UnityEngine.Object.FindObjectOfType<VideoPromptDialog>();
					if (offer != null && !offer.IsClosed)
					{
						offer.Cancel();
					}
					return (dialog = UnityEngine.Object.FindObjectOfType<LevelUpDialog>()) != null && dialog.ShownLevel > 0;
				}, 60 * 60, "level-up dialog");
				Assert.Equal(2, dialog.ShownLevel);
				// Once closed, the dialog stays gone over the next 120 frames.
				dialog.Close();
				RunFrames(120);
				Assert.Null(UnityEngine.Object.FindObjectOfType<LevelUpDialog>());
			}
			finally
			{
				EngineLoop.Reset();
				Directory.Delete(data, true);
			}
		}

		[Fact]
		public void EachRaceClosesTheMenu_AfterThreeRacesThereIsOneMainMenu()
		{
			string data = Path.Combine(Path.GetTempPath(), "hud-" + Guid.NewGuid().ToString("N"));
			try
			{
				UnityEngine.Random.InitState(1);
				BootToMenu(data);
				// Three races in a row on one boot, each ended by a kill.
				for (int race = 0; race < 3; race++)
				{
					GameSessionModel session = StartRace();
					// The menu is gone during each race, and after each one exactly one MainMenu
					// exists.
					Assert.Null(UnityEngine.Object.FindObjectOfType<MainMenu>());
					session.PlayerVehicle.Health.Kill(new DamageSource(), true);
					FinishRace(session);
					Assert.Single(UnityEngine.Object.FindObjectsOfType<MainMenu>());
				}
			}
			finally
			{
				EngineLoop.Reset();
				Directory.Delete(data, true);
			}
		}

		/// <summary>
		/// In rank_1 the star completes the rank, leaving rank_2 with no stars; in rank_2, which
		/// needs two, the star is kept.
		/// </summary>
		[Theory]
		[InlineData("rank_1", "rank_2", 0)]
		[InlineData("rank_2", "rank_2", 1)]
		public void MissionMetInARaceCompletesOnTheMissionScreenWithItsStar_ThatMayCompleteTheRank(string rank, string rankAfter, int starsAfter)
		{
			string data = Path.Combine(Path.GetTempPath(), "hud-" + Guid.NewGuid().ToString("N"));
			try
			{
				UnityEngine.Random.InitState(1);
				BootToMenu(data);
				PlayerProfile player = App.Instance.Profile;
				// The profile's saved form gets the new rank and is read back into the missions
				// only.
				UserProfileTO saved = player.PopulateToTO();
				saved.MissionRank = rank;
				player.Missions.PopulateFromTO(saved);
				PlayerMissions.MissionEntry kills = player.Missions.GetActiveMission("mission_1");
				Assert.Equal(MissionCategoryType.Stat, kills.Template.Category);

				// The enemies shot down until the mission is met, then the race ends.
				GameSessionModel session = StartRace();
				// Aims at the enemies each frame until the mission's progress since its Start
				// reaches its Amount, for up to 18,000 frames.
				RunUntil(() =>
				{
					var enemy = session.Vehicles.Find(v => v.Team == Teams.Enemy);
					Input.SetPointer(true, new Vector3((enemy != null ? enemy.Runner.Position / 935f + 0.5f : 0.5f) * Screen.width, 0f, 0f));
					return kills.Entry.Current - kills.Entry.Start >= kills.Template.Amount;
				}, 60 * 300, "mission met");
				// The mission is met but not yet complete: completion waits for the mission
				// screen.
				Assert.False(kills.Entry.Complete);
				Die(session);

				// The mission screen completes it: its row shows it done and its star is shown; the
				// star completes rank_1 and the screen shows rank_2 begun, while rank_2 asks for two.
				MissionHUD missionHud = null;
				RunUntil(() => (missionHud = UnityEngine.Object.FindObjectOfType<MissionHUD>()) != null && kills.Entry.Complete, 60 * 20, "mission screen");
				RunFrames(2);
				// The row reads amount / amount, so an amount of 10 shows 10 / 10.
				Assert.Equal(kills.Template.Amount.ToString("N0") + " / " + kills.Template.Amount.ToString("N0"), ((UnityEngine.UI.Text)missionHud.MissionDisplay.MissionObject.GetElement(kills)).text);
				Assert.Equal(rankAfter, player.Missions.CurrentRank.id);
				Assert.Equal(starsAfter, player.Resources.Get(ResourceType.MissionStar));
				// The labels may lag the profile, so they get up to 300 frames; the rank label is
				// the rank id translated by Lang.Tran.
				RunUntil(() => missionHud.MissionStar.MissionObject.RankLabel.text == Lang.Tran(rankAfter) && missionHud.MissionStar.MissionObject.StarsLabel.text == starsAfter.ToString(), 60 * 5, "rank and stars shown");
			}
			finally
			{
				Input.SetPointer(false, Vector3.zero);
				EngineLoop.Reset();
				Directory.Delete(data, true);
			}
		}

		[Fact]
		public void BoostTappedOnTheStartingHudIsAppliedInTheRace()
		{
			string data = Path.Combine(Path.GetTempPath(), "hud-" + Guid.NewGuid().ToString("N"));
			try
			{
				BootToMenu(data);
				PlayerProfile player = App.Instance.Profile;
				RaceBoostTemplate coinBoost = Array.Find(GameConfigHandler.Instance.Data.RaceBoostTemplates, t => t.id == "raceboost_coin");
				// One boost is added and the count is read afterwards, so the check does not
				// depend on what the new profile held.
				player.Resources.Add(ResourceType.RACE_COIN_BOOST, 1, false, false, RewardTerminal.Shop);
				int boosts = player.Resources.Get(ResourceType.RACE_COIN_BOOST);

				GameSessionModel session = StartRace(hud =>
				{
					// The palette's cards, in the templates' order: the coin boost's is first.
					Transform palette = hud.transform.Find("RegularSection/RaceBoostPalette");
					// Up to 5 frames for both cards to appear.
					RunUntil(() => palette.childCount == 2, 5, "boost cards");
					// The first card's button selects the boost, since the profile holds one.
					palette.GetChild(0).Find("Button/ButtonObject").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
					Assert.True(player.RaceBoosts.IsSelected(coinBoost));
				});
				// Up to 10 frames for the boost to reach the player vehicle.
				RunUntil(() => session.PlayerVehicle != null && session.PlayerVehicle.Buffs.CashModifier > 1f, 10, "boost applied");

				// The boost is used up, and doubles the cash the race pays.
				Assert.Equal(2f, session.PlayerVehicle.Buffs.CashModifier);
				// Starting the race used up one boost.
				Assert.Equal(boosts - 1, player.Resources.Get(ResourceType.RACE_COIN_BOOST));
			}
			finally
			{
				EngineLoop.Reset();
				Directory.Delete(data, true);
			}
		}

		[Fact]
		public void ZoneWithFixedEnemyPowerStillSpeedsUpWithTheSecondsPlayed()
		{
			string data = Path.Combine(Path.GetTempPath(), "hud-" + Guid.NewGuid().ToString("N"));
			// Declared outside try so finally can restore the template.
			ZoneTemplate zone = null;
			DifficultyType shipped = DifficultyType.Default;
			try
			{
				BootToMenu(data);
				GameSessionModel session = StartRace(hud =>
				{
					// Changed in the callback, before the tap starts the race.
					zone = App.Instance.GameRunner.GameSession.ActiveZoneTemplate;
					shipped = zone.enemyDifficulty;
					zone.enemyDifficulty = DifficultyType.Fixed;
				});
				RunUntil(() => session.DriveTime >= 3f, 60 * 5, "three seconds played");
				// With DriveTime d and speedDifficultyIncreaseFactor f the multiplier is 1 + f(1 +
				// d); f 0.1 at d 3 gives 1.4. It is checked to 3 decimal places.
				Assert.Equal(1f + zone.speedDifficultyIncreaseFactor * (1f + session.DriveTime), session.SpeedDifficultyMultiplier, 3);
			}
			finally
			{
				// The shared zone template gets its shipped difficulty back, so later tests see it
				// unchanged.
				if (zone != null)
				{
					zone.enemyDifficulty = shipped;
				}
				EngineLoop.Reset();
				Directory.Delete(data, true);
			}
		}

		[Fact]
		public void BoostNoneOfIsBoughtThroughTheUpsellAndSelected()
		{
			string data = Path.Combine(Path.GetTempPath(), "hud-" + Guid.NewGuid().ToString("N"));
			try
			{
				BootToMenu(data);
				PlayerProfile player = App.Instance.Profile;
				RaceBoostTemplate coinBoost = Array.Find(GameConfigHandler.Instance.Data.RaceBoostTemplates, t => t.id == "raceboost_coin");
				ShopItemTemplate upsell = coinBoost.upsells[0];
				Assert.Equal(0, player.Resources.Get(ResourceType.RACE_COIN_BOOST));
				// Exactly the upsell's cost is added, so buying it can be checked against that
				// amount.
				player.Resources.Add(upsell.Cost.type, upsell.Cost.amount, false, false, RewardTerminal.Shop);
				int currency = player.Resources.Get(upsell.Cost.type);

				StartRace(hud =>
				{
					Transform palette = hud.transform.Find("RegularSection/RaceBoostPalette");
					RunUntil(() => palette.childCount == 2, 5, "boost cards");
					// With none of the boost owned, this tap opens the upsell instead of
					// selecting.
					palette.GetChild(0).Find("Button/ButtonObject").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();

					// With none of the boost, the tap opens the upsell listing its shop item.
					var dialog = UnityEngine.Object.FindObjectOfType<UI.HUD.RaceBoost.BoostUpsellDialog>();
					Assert.NotNull(dialog);
					Assert.False(player.RaceBoosts.IsSelected(coinBoost));
					ShopItem item = dialog.GetComponentInChildren<ShopItem>();
					Assert.Same(upsell, item.ShopItemTemplate);
					item.transform.Find("BuyButtonWithCost/BuyWithCostButtonObject").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();

					// Bought: the dialog closes, and the card back on screen selects the boosts gained.
					Assert.Equal(currency - upsell.Cost.amount, player.Resources.Get(upsell.Cost.type));
					Assert.True(player.Resources.Get(ResourceType.RACE_COIN_BOOST) > 0);
					// dialog == null uses Unity's equality, which is true once the dialog has been
					// destroyed; the selection also needs the HUD active again.
					RunUntil(() => dialog == null && hud.gameObject.activeInHierarchy && player.RaceBoosts.IsSelected(coinBoost), 60, "boost selected");
				});
			}
			finally
			{
				EngineLoop.Reset();
				Directory.Delete(data, true);
			}
		}

		[Fact]
		public void ContinueShortOfCurrency_OffersTheCoveringItem_ItsBackgroundGoesBack_BuyingItContinues()
		{
			string data = Path.Combine(Path.GetTempPath(), "hud-" + Guid.NewGuid().ToString("N"));
			try
			{
				UnityEngine.Random.InitState(1);
				BootToMenu(data);
				PlayerProfile player = App.Instance.Profile;
				GameSessionModel session = StartRace();
				Die(session);
				// Up to 180 frames for the Continue state and its HUD.
				RunUntil(() => session.State == GameSessionModel.GameState.Continue && UnityEngine.Object.FindObjectOfType<ContinueHUD>().gameObject.activeInHierarchy, 60 * 3, "continue screen");
				Resource cost = session.GetCurrentContinueCost();
				// All of the continue's currency is spent, so the player cannot pay.
				player.Resources.Spend(cost.type, player.Resources.Get(cost.type), RewardTerminal.Shop);
				// Presses Continue and waits up to 60 frames for the insufficient-funds dialog,
				// which it returns.
				Func<InsufficentFundsDialog> pressContinue = () =>
				{
					UnityEngine.Object.FindObjectOfType<ContinueHUD>().transform.Find("ButtonSymbol/ButtonObject").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
					RunUntil(() => UnityEngine.Object.FindObjectOfType<InsufficentFundsDialog>() != null, 60, "insufficient funds");
					return UnityEngine.Object.FindObjectOfType<InsufficentFundsDialog>();
				};

				// The background goes back to the countdown.
				InsufficentFundsDialog dialog = pressContinue();
				Assert.Equal("shop_gems_1", dialog.GetComponentInChildren<ShopItem>().ShopItemTemplate.Id);
				// Clicking the background closes the dialog and leaves the race in Continue.
				dialog.transform.Find("Bg").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
				RunFrames(2);
				Assert.Null(UnityEngine.Object.FindObjectOfType<InsufficentFundsDialog>());
				Assert.Equal(GameSessionModel.GameState.Continue, session.State);

				// The covering item, bought, pays the continue.
				ShopItem offered = pressContinue().GetComponentInChildren<ShopItem>();
				OnePF.OpenIAB.PayNextPurchase();
				// This covering item is bought through its no-cost buy button.
				offered.transform.Find("BuyButtonNoCost/BuyNoCostButtonObject").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
				// Up to 60 frames for the race to resume after the purchase.
				RunUntil(() => session.State == GameSessionModel.GameState.Playing, 60, "race continued");
				Assert.Equal(1, session.ContinueCount);
			}
			finally
			{
				Input.SetPointer(false, Vector3.zero);
				EngineLoop.Reset();
				Directory.Delete(data, true);
			}
		}

		[Fact]
		public void RacePaysTheContinueThroughTheContinueButton()
		{
			string data = Path.Combine(Path.GetTempPath(), "hud-" + Guid.NewGuid().ToString("N"));
			try
			{
				// The race's spawns are random: a fixed seed plays the same race whatever ran before.
				UnityEngine.Random.InitState(1);
				BootToMenu(data);
				PlayerProfile player = App.Instance.Profile;
				// The menu's race with one continue allowed, so the second death ends it.
				App.Instance.RaceOverrides = new RaceSettings
				{
					ScoreStat = StatType.HighScore,
					GamesPlayedStat = StatType.RACES_COMPLETED,
					LeaderboardModel = App.Instance.Network.LeagueRoom,
					UseBoosts = true,
					UseLeagueRoom = true,
					EventEnabled = true,
					ProgressMissions = true,
					SoftCurrencyResource = ResourceType.Coin,
					MaxContinues = 1
				};
				GameSessionModel session = StartRace();
				// Exactly the continue's cost is added to the player's currency.
				Resource cost = session.GetCurrentContinueCost();
				player.Resources.Add(cost.type, cost.amount, false, false, RewardTerminal.Shop);
				Die(session);

				RunUntil(() => session.State == GameSessionModel.GameState.Continue && UnityEngine.Object.FindObjectOfType<ContinueHUD>().gameObject.activeInHierarchy, 60 * 3, "continue screen");
				var continueHud = UnityEngine.Object.FindObjectOfType<ContinueHUD>();
				int before = player.Resources.Get(cost.type);
				var button = continueHud.transform.Find("ButtonSymbol").GetComponent<ButtonSymbol>();
				button.ButtonObject.onClick.Invoke();

				// The button pays and resumes at once, with no frame run.
				Assert.Equal(GameSessionModel.GameState.Playing, session.State);
				Assert.Equal(1, session.ContinueCount);
				Assert.Equal(before - cost.amount, player.Resources.Get(cost.type));
				Assert.True(session.PlayerVehicle.Health.IsAlive);
				// The second death gets 900 seconds, or 54,000 frames, and with MaxContinues 1 it
				// ends the race.
				Die(session, 900);
				FinishRace(session);
				// The fresh profile's Revives stat counts just the one paid continue.
				Assert.Equal(1, player.Stats.Get(StatType.Revives));
			}
			finally
			{
				Input.SetPointer(false, Vector3.zero);
				EngineLoop.Reset();
				Directory.Delete(data, true);
			}
		}

		[Fact]
		public void NewPlayersOnboardingFlowRunsItsPhasesThroughPlayAndTheStartingHudOnce()
		{
			string data = Path.Combine(Path.GetTempPath(), "hud-" + Guid.NewGuid().ToString("N"));
			var log = new List<string>();
			Action<string> record = log.Add;
			Logger.LinePrinted += record;
			try
			{
				BootToMenu(data);
				var shown = new List<string>();
				var finished = new List<string>();
				// Each shown or finished phase is recorded as its flow id and phase name.
				App.Instance.Bus.AddListener<TutorialPhaseShown>(e => shown.Add(e.OnboardingFlowTemplate.id + " " + e.TutorialPhaseTemplate.name));
				App.Instance.Bus.AddListener<TutorialPhaseFinished>(e => finished.Add(e.OnboardingFlowTemplate.id + " " + e.TutorialPhaseTemplate.name));
				TypeName();
				RunUntil(() => shown.Count == 1, 300, "first phase shown");
				Assert.Equal(new[] { "onboarding-first-race press-play" }, shown);
				Assert.Empty(finished);

				// The starting HUD, on screen, is shown as the second phase before the player taps it.
				StartRace(hud => RunUntil(() => shown.Count == 2, 10, "second phase shown"));
				// Both phases must be finished within 10 frames of the tap.
				RunUntil(() => finished.Count == 2, 10, "phases finished");
				Assert.Equal(new[] { "onboarding-first-race press-play", "onboarding-first-race tap-to-start" }, shown);
				Assert.Equal(shown, finished);
				// The analytics line for the second phase carries its id and its name.
				Assert.Contains(log, l => l.Contains("tutorial.progress") && l.Contains("\"attributes:tutorial_phase_id\":\"1\",\"attributes:tutorial_phase_name\":\"tap-to-start\""));
				Assert.False(App.Instance.Tutorial.HasAnythingToDo());

				// The next launch, the race unfinished: the player still meets the flow's
				// requirements, but the flow is remembered as finished.
				EngineLoop.Quit();
				// Only lines from the second launch are kept.
				log.Clear();
				// The same folder, so the second launch reads the first launch's save.
				BootToMenu(data);
				// 300 frames, long enough for the first phase to show if the flow were started
				// again.
				RunFrames(300);
				// No race was completed, yet no phase shows.
				Assert.Equal(0, App.Instance.Profile.Stats.Get(StatType.RACES_COMPLETED));
				Assert.DoesNotContain(log, l => l.Contains("Tutorial phase shown"));
				Assert.False(App.Instance.Tutorial.HasAnythingToDo());
			}
			finally
			{
				Logger.LinePrinted -= record;
				EngineLoop.Reset();
				Directory.Delete(data, true);
			}
		}

		[Fact]
		public void OnboardingPhaseWhoseObjectNeverComesOnScreenDropsTheFlowUnfinished()
		{
			string data = Path.Combine(Path.GetTempPath(), "hud-" + Guid.NewGuid().ToString("N"));
			// Declared outside try so finally can put the name back.
			TutorialPhaseTemplate phase = null;
			string objectName = null;
			var log = new List<string>();
			Action<string> record = log.Add;
			Logger.LinePrinted += record;
			try
			{
				BootToMenu(data);
				TypeName();
				// The first phase must be shown before the config is changed.
				RunUntil(() => log.Exists(l => l.Contains("Tutorial phase shown")), 300, "first phase shown");
				// The second phase names an object that the starting HUD does not hold.
				phase = GameConfigHandler.Instance.Data.OnboardingFlows[0].phases[1];
				// The name is kept for the restore in finally.
				objectName = phase.objectName;
				phase.objectName = "NoSuchHUD";
				// Only Play is pressed; the starting HUD is never tapped.
				UnityEngine.Object.FindObjectOfType<MainMenu>().PlayButton.onClick.Invoke();
				// Up to 720 frames for the tutorial to give up.
				RunUntil(() => !App.Instance.Tutorial.HasAnythingToDo(), 60 * 12, "flow dropped");

				// The error carries its code and the missing object's name.
				Assert.Contains(log, l => l.Contains("ERROR #" + ErrorCodes.TutorialObjectNotFound) && l.Contains("NoSuchHUD"));
				// The second phase is never shown.
				Assert.Equal(1, log.FindAll(l => l.Contains("Tutorial phase shown")).Count);
				// The dropped flow is not recorded as completed.
				Assert.False(App.Instance.Profile.Onboarding.HasCompleted(GameConfigHandler.Instance.Data.OnboardingFlows[0]));
			}
			finally
			{
				if (phase != null)
				{
					phase.objectName = objectName;
				}
				Logger.LinePrinted -= record;
				EngineLoop.Reset();
				Directory.Delete(data, true);
			}
		}
	}
}
