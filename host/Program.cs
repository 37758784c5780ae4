// The engine's part, as the Unity player does it for this game: it builds the Startup scene's
// object (App with its sibling components), runs frames and lets the game log. The player's acts
// it makes are the first ones: pressing accept on the terms dialog while that dialog is open and,
// when a name is given, typing it into the name dialog of a new player and confirming it. Any
// other act the player makes comes as a line on standard input, carried out at the next frame:
//   buttons          prints the path of each button (or touch area) on screen, by its objects' names
//   texts            prints the path and text of each label on screen that shows one
//   press PATH       presses the button (or touches the area) whose name or path ends with PATH
//   wait SECONDS     lets the game run that long before the next line is read
//   link URL         opens the game with the deep link, as the device does when the player follows
//                    one: as the first line, the game is launched with it (Application.absoluteURL)
//   hold X           holds a finger on the screen at X (0 its left edge, 1 its right edge), as a
//                    player steers a race; release lifts it
//   dotnet Host.dll <data folder> [frames] [name]
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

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

		ConcurrentQueue<string> acts = new ConcurrentQueue<string>();
		System.Threading.Thread reader = new System.Threading.Thread(() =>
		{
			string line;
			while ((line = Console.In.ReadLine()) != null)
			{
				acts.Enqueue(line.Trim());
			}
		});
		reader.IsBackground = true;
		reader.Start();
		int waitFrames = 0;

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
			string act;
			if (waitFrames > 0)
			{
				waitFrames--;
			}
			else if (acts.TryDequeue(out act))
			{
				waitFrames = Act(act);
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

	/// <summary>Carries out one line of the player's acts; gives the frames to wait after it.</summary>
	static int Act(string line)
	{
		string[] words = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
		{
			return 0;
		}
		if (words[0] == "wait" && words.Length == 2)
		{
			return (int)(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture) * 60);
		}
		if (words[0] == "link" && words.Length == 2)
		{
			Console.WriteLine("[host] link " + words[1]);
			Application.ActivateDeepLink(words[1]);
			return 0;
		}
		if (words[0] == "hold" && words.Length == 2)
		{
			Input.SetPointer(true, new Vector3(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture) * Screen.width, 0f, 0f));
			return 0;
		}
		if (words[0] == "release")
		{
			Input.SetPointer(false, Vector3.zero);
			return 0;
		}
		if (words[0] == "texts")
		{
			foreach (KeyValuePair<string, Behaviour> label in Targets(true))
			{
				Console.WriteLine("[host] text: " + label.Key + " = " + ((Text)label.Value).text);
			}
			return 0;
		}
		if (words[0] == "buttons")
		{
			foreach (KeyValuePair<string, Behaviour> target in Targets())
			{
				Console.WriteLine("[host] on screen: " + target.Key);
			}
			return 0;
		}
		if (words[0] == "press" && words.Length == 2)
		{
			foreach (KeyValuePair<string, Behaviour> target in Targets())
			{
				if (target.Key == words[1] || target.Key.EndsWith("/" + words[1], StringComparison.Ordinal))
				{
					Console.WriteLine("[host] press " + target.Key);
					if (target.Value is Button)
					{
						((Button)target.Value).onClick.Invoke();
					}
					else
					{
						((IPointerDownHandler)target.Value).OnPointerDown(new PointerEventData());
					}
					return 0;
				}
			}
			Console.WriteLine("[host] nothing on screen to press at " + words[1]);
			return 0;
		}
		Console.WriteLine("[host] unknown act: " + line);
		return 0;
	}

	/// <summary>The buttons and touch areas on screen (or, with texts, the labels that show a
	/// text), by the path of their object's names.</summary>
	static List<KeyValuePair<string, Behaviour>> Targets(bool texts = false)
	{
		List<KeyValuePair<string, Behaviour>> targets = new List<KeyValuePair<string, Behaviour>>();
		foreach (Behaviour behaviour in UnityEngine.Object.FindObjectsOfType<Behaviour>())
		{
			if (behaviour.enabled && (texts ? behaviour is Text && !string.IsNullOrEmpty(((Text)behaviour).text) : behaviour is Button || behaviour is IPointerDownHandler))
			{
				string path = behaviour.name.Replace("(Clone)", "");
				for (Transform parent = behaviour.transform.parent; parent != null; parent = parent.parent)
				{
					path = parent.name.Replace("(Clone)", "") + "/" + path;
				}
				targets.Add(new KeyValuePair<string, Behaviour>(path, behaviour));
			}
		}
		return targets;
	}
}
