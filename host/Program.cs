// The engine's part, as the Unity player does it for this game: it builds the Startup scene's
// object (App with its sibling components), runs frames and lets the game log. The only player's
// act it makes is the first one: pressing accept on the terms dialog while that dialog is open.
//   dotnet Host.dll <data folder> [frames]
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	const int DefaultFrames = 600;

	public static int Main(string[] args)
	{
		if (args.Length < 1)
		{
			Console.Error.WriteLine("usage: dotnet Host.dll <data folder> [frames]");
			return 2;
		}
		Application.persistentDataPath = Directory.CreateDirectory(args[0]).FullName;
		int frames = args.Length > 1 ? int.Parse(args[1]) : DefaultFrames;

		EngineLoop.AddScene("Startup", BuildStartupScene);
		SceneManager.LoadScene("Startup");
		// Frames run at the engine's pace, a sixtieth of a second each, as on the device.
		var clock = System.Diagnostics.Stopwatch.StartNew();
		for (int frame = 0; frame < frames; frame++)
		{
			EngineLoop.RunFrame();
			AcceptTerms();
			int ahead = (int)((frame + 1) * 1000L / 60 - clock.ElapsedMilliseconds);
			if (ahead > 0)
			{
				System.Threading.Thread.Sleep(ahead);
			}
		}
		EngineLoop.Quit();
		return 0;
	}

	/// <summary>The Startup scene: one object holding App and its sibling components, which all
	/// exist before the first Awake, as in a loaded scene.</summary>
	public static void BuildStartupScene()
	{
		GameObject app = new GameObject("App");
		app.SetActive(false);
		app.AddComponent<App>();
		app.AddComponent<AppTutorial>();
		app.AddComponent<AppHolidays>();
		app.AddComponent<AppRace>();
		app.AddComponent<AppConfigLoader>();
		app.AddComponent<AppDeepLinks>();
		app.SetActive(true);
	}

	static StartupTermsAcceptDialog termsDialog;

	/// <summary>Presses the terms dialog's accept button once the dialog is open on screen: seen
	/// the frame before, and its intro over.</summary>
	public static void AcceptTerms()
	{
		StartupTermsAcceptDialog dialog = UnityEngine.Object.FindObjectOfType<StartupTermsAcceptDialog>();
		if (dialog == termsDialog && dialog.IsAliveAndOpen() && !dialog.IsTransitioning)
		{
			dialog.AcceptButton.onClick.Invoke();
		}
		termsDialog = dialog;
	}
}
