using System;
using System.Collections.Generic;
using System.IO;
using com.torvinex.pangolin.config;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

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

		[Fact]
		public void RaceFromTheMenuLetsTheCountdownRunOutAndComesBackWithItsGains()
		{
			string data = Path.Combine(Path.GetTempPath(), "hud-" + Guid.NewGuid().ToString("N"));
			var log = new List<string>();
			Action<string> record = log.Add;
			Logger.LinePrinted += record;
			try
			{
				EngineLoop.Reset();
				// The race's spawns are random: a fixed seed plays the same race whatever ran before.
				UnityEngine.Random.InitState(1);
				Application.persistentDataPath = Directory.CreateDirectory(data).FullName;
				EngineLoop.AddScene("Startup", Program.BuildStartupScene);
				SceneManager.LoadScene("Startup");
				RunUntil(() => UnityEngine.Object.FindObjectOfType<MainMenu>() != null, 900, "menu");
				PlayerProfile player = App.Instance.Profile;
				long races = player.Stats.Get(StatType.RACES_COMPLETED);

				UnityEngine.Object.FindObjectOfType<MainMenu>().PlayButton.onClick.Invoke();
				RunUntil(() => UnityEngine.Object.FindObjectOfType<StartingHUD>() != null && App.Instance.GameRunner != null && App.Instance.GameRunner.GameSession != null && App.Instance.GameRunner.GameSession.State == GameSessionModel.GameState.Starting && !App.Instance.RootUI.Transitions.Transitioning, 300, "starting HUD");
				GameSessionModel session = App.Instance.GameRunner.GameSession;
				UnityEngine.Object.FindObjectOfType<StartingHUD>().OnPointerDown(new PointerEventData());
				Assert.Equal(GameSessionModel.GameState.Playing, session.State);

				// Sit in front of the enemies until the player dies.
				RunUntil(() =>
				{
					var enemy = session.Vehicles.Find(v => v.Team == Teams.Enemy);
					Input.SetPointer(true, new Vector3((enemy != null ? enemy.Runner.Position / 935f + 0.5f : 0.5f) * Screen.width, 0f, 0f));
					return session.State != GameSessionModel.GameState.Playing;
				}, 60 * 180, "death");
				Input.SetPointer(false, Vector3.zero);
				RunUntil(() => session.State == GameSessionModel.GameState.Finished, 60 * 20, "results");
				var finished = UnityEngine.Object.FindObjectOfType<FinishedHUD>();
				RunUntil(() => finished.ScoreResults.IsComplete, 60 * 10, "score results");
				finished.Finished();
				RunUntil(() => UnityEngine.Object.FindObjectOfType<MainMenu>() != null && App.Instance.GameRunner == null, 600, "back at the menu");

				Assert.Equal(races + 1, player.Stats.Get(StatType.RACES_COMPLETED));
				Assert.True(player.Stats.Get(StatType.HighScore) > 0);
				int shown = log.FindIndex(l => l.Contains("HUD shown: StartingHUD"));
				Assert.True(shown >= 0);
				foreach (string hud in new[] { "PlayingHUD", "MissionHUD", "FinishedHUD" })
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
	}
}
