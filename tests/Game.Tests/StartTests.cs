/*
 * Launches the game in a fresh temporary folder, checks first-launch setup and the saved profile,
 * sets a name, then restarts and checks that the saved identifier and name reload without
 * first-launch steps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Game.Tests.GameBoot;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	public class StartTests
	{

		[Fact]
		public void FirstLaunchReachesTheMenu_NextLaunchLoadsTheSavedProfile()
		{
			// A unique folder means no earlier save exists, so the launch counts as a first one.
			string data = Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N"));
			var log = new List<string>();
			Action<string> record = log.Add;
			Logger.LinePrinted += record;
			try
			{
				GameBoot.Launch(data);

				RunUntil(() => UnityEngine.Object.FindObjectOfType<NameChangeDialog>() != null, 900);
				Assert.Contains(log, line => line.Contains("Terms accepted"));
				Assert.NotNull(UnityEngine.Object.FindObjectOfType<MainMenu>());
				Assert.True(File.Exists(Path.Combine(data, "UserProfile.sav")));
				string clide = App.Instance.Profile.LocalClide;

				NameChangeDialog nameDialog = UnityEngine.Object.FindObjectOfType<NameChangeDialog>();
				nameDialog.NameInput.text = "Tester";
				nameDialog.ConfirmButton.ButtonObject.onClick.Invoke();
				RunUntil(() => App.Instance.ResourcesView != null, 300);
				Assert.NotNull(UnityEngine.Object.FindObjectOfType<ResourcesPanel>());
				Assert.NotNull(App.Instance.RadioView);
				Assert.NotNull(App.Instance.SocialOverlay);
				// Restarting before the pending save finishes could reload the profile without the
				// new name.
				RunUntil(() => !App.Instance.ProfileUtil.NeedsSaving, 10);

				// Clearing keeps only the second launch's lines for the check below.
				log.Clear();
				App.Instance.Restart();
				RunUntil(() => App.Instance != null && UnityEngine.Object.FindObjectOfType<MainMenu>() != null, 900);
				Assert.DoesNotContain(log, line => line.Contains("Terms dialog shown") || line.Contains("New player profile created"));
				Assert.Equal(clide, App.Instance.Profile.LocalClide);
				Assert.Equal("Tester", App.Instance.Profile.Name);
			}
			finally
			{
				// Runs even when an assertion fails, so later tests start without the handler or
				// old data.
				Logger.LinePrinted -= record;
				EngineLoop.Reset();
				Directory.Delete(data, true);
			}
		}
	}
}
