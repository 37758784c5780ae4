// Stand-in for the Unity engine's Time (UnityEngine): the game clock, which the frame loop
// advances by a fixed frame time.
namespace UnityEngine
{
	public static class Time
	{
		static float scale = 1f;

		/// <summary>Scaled seconds since the start, at the beginning of this frame.</summary>
		public static float time { get; private set; }

		/// <summary>Scaled seconds of the last frame.</summary>
		public static float deltaTime { get; private set; }

		/// <summary>Seconds of the last frame, whatever the time scale.</summary>
		public static float unscaledDeltaTime { get; private set; }

		/// <summary>Unscaled seconds since the start, at the beginning of this frame.</summary>
		public static float unscaledTime { get; private set; }

		/// <summary>Unscaled seconds since the start.</summary>
		public static float realtimeSinceStartup { get; private set; }

		/// <summary>The frames begun since the start.</summary>
		public static int frameCount { get; private set; }

		public static float timeScale
		{
			get { return scale; }
			set { scale = value < 0f ? 0f : value; }
		}

		/// <summary>Moves the clock on by one frame of the given real length; the frame loop calls it.</summary>
		internal static void Advance(float unscaledSeconds)
		{
			frameCount++;
			unscaledDeltaTime = unscaledSeconds;
			deltaTime = unscaledSeconds * scale;
			realtimeSinceStartup += unscaledSeconds;
			unscaledTime += unscaledSeconds;
			time += deltaTime;
		}

		/// <summary>Back to the start, with the time scale at one.</summary>
		internal static void Reset()
		{
			scale = 1f;
			time = 0f;
			deltaTime = 0f;
			unscaledDeltaTime = 0f;
			unscaledTime = 0f;
			realtimeSinceStartup = 0f;
			frameCount = 0;
		}
	}
}
