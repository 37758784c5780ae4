// The engine's part, as the Unity player does it for this game: it builds the Startup scene's
// object (App with its sibling components), runs frames and lets the game log. The player's acts
// it makes are the first ones: pressing accept on the terms dialog while that dialog is open and,
// when a name is given, typing it into the name dialog of a new player and confirming it.
//   dotnet Host.dll <data folder> [frames] [name]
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
			Console.Error.WriteLine("usage: dotnet Host.dll <data folder> [frames] [name]");
			return 2;
		}
		Application.persistentDataPath = Directory.CreateDirectory(args[0]).FullName;
		int frames = args.Length > 1 ? int.Parse(args[1]) : DefaultFrames;
		string name = args.Length > 2 ? args[2] : null;

		EngineLoop.AddScene("Startup", BuildStartupScene);
		SceneManager.LoadScene("Startup");
		// Frames run at the engine's pace, a sixtieth of a second each, as on the device.
		var clock = System.Diagnostics.Stopwatch.StartNew();
		for (int frame = 0; frame < frames; frame++)
		{
			EngineLoop.RunFrame();
			AcceptTerms();
			if (name != null)
			{
				TypeName(name);
			}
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

	static NameChangeDialog nameDialog;
	static int nameDialogFrames;

	/// <summary>Types the name into the name dialog and confirms it, as a player does who takes
	/// two seconds to type once the dialog is open on screen (its intro over).</summary>
	static void TypeName(string name)
	{
		NameChangeDialog dialog = UnityEngine.Object.FindObjectOfType<NameChangeDialog>();
		nameDialogFrames = dialog == nameDialog && dialog.IsAliveAndOpen() && !dialog.IsTransitioning ? nameDialogFrames + 1 : 0;
		if (nameDialogFrames == 120)
		{
			dialog.NameInput.text = name;
			dialog.ConfirmButton.ButtonObject.onClick.Invoke();
		}
		nameDialog = dialog;
	}
}
