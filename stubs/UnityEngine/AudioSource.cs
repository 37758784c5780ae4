// Stand-in for the Unity engine's AudioSource (UnityEngine): holds its clip; plays nothing here.
namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }

		public void Play()
		{
		}

		public void Stop()
		{
		}
	}
}
