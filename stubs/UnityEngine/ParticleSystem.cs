// Stand-in for the Unity engine's ParticleSystem (UnityEngine): holds whether it plays and its
// main settings; no particle is shown.
namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		bool playing;
		float mainDuration = 5f;
		MinMaxCurve mainStartSize = new MinMaxCurve(1f);
		MinMaxCurve mainStartSpeed = new MinMaxCurve(5f);
		MinMaxCurve mainStartLifetime = new MinMaxCurve(5f);

		public bool isPlaying { get { return playing; } }

		/// <summary>A handle on the main settings: writes through it reach this system.</summary>
		public MainModule main { get { return new MainModule(this); } }

		public void Play() { Play(true); }

		public void Play(bool withChildren)
		{
			ForEach(withChildren, system => system.playing = true);
		}

		public void Stop() { Stop(true); }

		public void Stop(bool withChildren)
		{
			ForEach(withChildren, system => system.playing = false);
		}

		public void Clear() { Clear(true); }

		/// <summary>Removes the particles, of which there are none here.</summary>
		public void Clear(bool withChildren)
		{
		}

		/// <summary>Alive while it or (with children) a child system plays, since no particle outlives it here.</summary>
		public bool IsAlive() { return IsAlive(true); }

		public bool IsAlive(bool withChildren)
		{
			bool alive = false;
			ForEach(withChildren, system => alive |= system.playing);
			return alive;
		}

		void ForEach(bool withChildren, System.Action<ParticleSystem> action)
		{
			if (!withChildren)
			{
				action(this);
				return;
			}
			foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>(true))
			{
				action(system);
			}
		}

		public struct MainModule
		{
			readonly ParticleSystem system;

			internal MainModule(ParticleSystem system)
			{
				this.system = system;
			}

			public float duration { get { return system.mainDuration; } }

			public MinMaxCurve startSize
			{
				get { return system.mainStartSize; }
				set { system.mainStartSize = value; }
			}

			public MinMaxCurve startSpeed
			{
				get { return system.mainStartSpeed; }
				set { system.mainStartSpeed = value; }
			}

			public MinMaxCurve startLifetime
			{
				get { return system.mainStartLifetime; }
				set { system.mainStartLifetime = value; }
			}
		}

		public struct MinMaxCurve
		{
			public MinMaxCurve(float constant)
			{
				this.constant = constant;
				this.curveMultiplier = 1f;
			}

			public float constant { get; set; }

			public float curveMultiplier { get; set; }
		}
	}
}
