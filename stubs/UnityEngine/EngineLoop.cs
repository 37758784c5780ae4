// Stand-in for the Unity engine's player loop (UnityEngine): what the engine does each frame, run
// by the host once a frame. A frame advances Time by FrameTime, loads a scene asked for, calls
// Start for new scripts, Update, steps the coroutines, advances DOTween, calls LateUpdate and
// destroys what Destroy was given.
using System;
using DG.Tweening;

namespace UnityEngine
{
	public static class EngineLoop
	{
		/// <summary>The fixed length of a frame, in seconds: 60 frames a second.</summary>
		public const float FrameTime = 1f / 60f;

		/// <summary>Registers how to build the objects of a scene, for SceneManager.LoadScene.</summary>
		public static void AddScene(string sceneName, Action build)
		{
			EngineRuntime.RegisterScene(sceneName, build);
		}

		/// <summary>Runs one frame.</summary>
		public static void RunFrame()
		{
			Time.Advance(FrameTime);
			EngineRuntime.LoadPendingScene();
			EngineRuntime.StartPending();
			EngineRuntime.SendToActive("Update");
			EngineRuntime.StepCoroutines();
			DOTween.ManualUpdate(Time.deltaTime, Time.unscaledDeltaTime);
			EngineRuntime.SendToActive("LateUpdate");
			EngineRuntime.DestroyQueued();
		}

		/// <summary>The application goes to the background (true) or comes back (false).</summary>
		public static void Pause(bool paused)
		{
			EngineRuntime.SendToAll("OnApplicationPause", paused);
		}

		/// <summary>The application quits: OnApplicationQuit to every script, then every object is
		/// destroyed (OnDisable, OnDestroy) and the settings are saved.</summary>
		public static void Quit()
		{
			EngineRuntime.SendToAll("OnApplicationQuit");
			EngineRuntime.Clear();
			PlayerPrefs.Save();
		}

		/// <summary>Destroys every object, kills the tweens, forgets the settings held in memory
		/// and starts the clock again: a fresh launch in the same process (the game's own statics
		/// aside).</summary>
		public static void Reset()
		{
			EngineRuntime.Clear();
			DOTween.Clear();
			PlayerPrefs.Forget();
			Time.Reset();
		}
	}
}
