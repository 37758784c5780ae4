using System;
using System.Collections.Generic;
using System.IO;
using com.torvinex.pangolin;
using com.torvinex.pangolin.config;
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
		static void RunUntil(Func<bool> done, int maxFrames, string what)
		{
			for (int frame = 0; frame < maxFrames && !done(); frame++)
			{
				EngineLoop.RunFrame();
				Program.AcceptTerms();
			}
			Assert.True(done(), what + " not reached in " + maxFrames + " frames");
		}

		static void BootToMenu(string data)
		{
			GameBoot.Launch(data);
			RunUntil(() => UnityEngine.Object.FindObjectOfType<MainMenu>() != null, 900, "menu");
		}

		/// <summary>The menu's play button, then the starting HUD's tap.</summary>
		static GameSessionModel StartRace()
		{
			UnityEngine.Object.FindObjectOfType<MainMenu>().PlayButton.onClick.Invoke();
			RunUntil(() => UnityEngine.Object.FindObjectOfType<StartingHUD>() != null && App.Instance.GameRunner != null && App.Instance.GameRunner.GameSession != null && App.Instance.GameRunner.GameSession.State == GameSessionModel.GameState.Starting && !App.Instance.RootUI.Transitions.Transitioning, 300, "starting HUD");
			GameSessionModel session = App.Instance.GameRunner.GameSession;
			UnityEngine.Object.FindObjectOfType<StartingHUD>().OnPointerDown(new PointerEventData());
			Assert.Equal(GameSessionModel.GameState.Playing, session.State);
			return session;
		}

		/// <summary>Sits in front of the enemies until the player dies.</summary>
		static void Die(GameSessionModel session, int seconds = 180)
		{
			RunUntil(() =>
			{
				var enemy = session.Vehicles.Find(v => v.Team == Teams.Enemy);
				Input.SetPointer(true, new Vector3((enemy != null ? enemy.Runner.Position / 935f + 0.5f : 0.5f) * Screen.width, 0f, 0f));
				return session.State != GameSessionModel.GameState.Playing;
			}, 60 * seconds, "death");
			Input.SetPointer(false, Vector3.zero);
		}

		/// <summary>The results screen to its end, then back at the menu.</summary>
		static void FinishRace(GameSessionModel session)
		{
			RunUntil(() => session.State == GameSessionModel.GameState.Finished && UnityEngine.Object.FindObjectOfType<FinishedHUD>() != null, 60 * 20, "results");
			var finished = UnityEngine.Object.FindObjectOfType<FinishedHUD>();
			RunUntil(() => finished.ScoreResults.IsComplete, 60 * 10, "score results");
			finished.Finished();
			RunUntil(() => UnityEngine.Object.FindObjectOfType<MainMenu>() != null && App.Instance.GameRunner == null, 600, "back at the menu");
		}

		[Fact]
		public void RaceFromTheMenuLetsTheCountdownRunOutAndComesBackWithItsGains()
		{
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
				long races = player.Stats.Get(StatType.RACES_COMPLETED);
				int gems = player.Resources.Get(ResourceType._gemstones);

				GameSessionModel session = StartRace();
				Die(session);
				FinishRace(session);

				// The currency picked up in the race is the profile's.
				Assert.True(session.SessionResources.Get(ResourceType._gemstones) > 0);
				Assert.Equal(gems + session.SessionResources.Get(ResourceType._gemstones), player.Resources.Get(ResourceType._gemstones));

				Assert.Equal(races + 1, player.Stats.Get(StatType.RACES_COMPLETED));
				Assert.True(player.Stats.Get(StatType.HighScore) > 0);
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
				Logger.LinePrinted -= record;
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
				Resource cost = session.GetCurrentContinueCost();
				player.Resources.Add(cost.type, cost.amount, false, false, RewardTerminal.Shop);
				Die(session);

				RunUntil(() => session.State == GameSessionModel.GameState.Continue && UnityEngine.Object.FindObjectOfType<ContinueHUD>().gameObject.activeInHierarchy, 60 * 3, "continue screen");
				var continueHud = UnityEngine.Object.FindObjectOfType<ContinueHUD>();
				int before = player.Resources.Get(cost.type);
				var button = continueHud.transform.Find("ButtonSymbol").GetComponent<ButtonSymbol>();
				button.ButtonObject.onClick.Invoke();

				Assert.Equal(GameSessionModel.GameState.Playing, session.State);
				Assert.Equal(1, session.ContinueCount);
				Assert.Equal(before - cost.amount, player.Resources.Get(cost.type));
				Assert.True(session.PlayerVehicle.Health.IsAlive);
				Die(session, 900);
				FinishRace(session);
				Assert.Equal(1, player.Stats.Get(StatType.Revives));
			}
			finally
			{
				Input.SetPointer(false, Vector3.zero);
				EngineLoop.Reset();
				Directory.Delete(data, true);
			}
		}
	}
}
