// Stand-in for the Unity Ads SDK's player object (UnityEngine.Advertisements): the scene object
// that times the ad being shown; it plays no video and, when the ad's length has passed in real
// time, ends the ad as watched (Finished).
using System;

namespace UnityEngine.Advertisements
{
	public class AdvertisementPlayer : MonoBehaviour
	{
		string placementId;
		float endTime;
		Action<ShowResult> callback;

		public bool IsPlaying { get; private set; }

		public void Play(string placementId, float lengthSeconds, Action<ShowResult> callback)
		{
			this.placementId = placementId;
			this.endTime = Time.realtimeSinceStartup + lengthSeconds;
			this.callback = callback;
			this.IsPlaying = true;
		}

		void Update()
		{
			if (this.IsPlaying && Time.realtimeSinceStartup >= this.endTime)
			{
				this.IsPlaying = false;
				Action<ShowResult> done = this.callback;
				this.callback = null;
				Logger.InfoCh("ads", "Advertisement", this.placementId, "watched: Finished");
				if (done != null)
				{
					done(ShowResult.Finished);
				}
			}
		}
	}
}
