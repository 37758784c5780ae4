using UnityEngine;

namespace com.torvinex.pangolin.network
{
	/// <summary>
	/// Waits while the network manager tries to connect: it checks every interval seconds and
	/// gives up after timeout seconds (unscaled time), and stops waiting at the first check that
	/// finds it connected.
	/// </summary>
	public class TryConnectYieldInstruction : CustomYieldInstruction
	{
		private readonly NetworkManager networkManager;
		private readonly float interval;
		private readonly float timeout;
		private readonly float endTime;
		private float nextCheckTime;

		public TryConnectYieldInstruction(NetworkManager networkManager, float interval, float timeout)
		{
			this.networkManager = networkManager;
			this.interval = interval;
			this.timeout = timeout;
			this.endTime = Time.unscaledTime + timeout;
			this.nextCheckTime = Time.unscaledTime + interval;
		}

		public override bool keepWaiting
		{
			get
			{
				float now = Time.unscaledTime;
				if (now >= this.endTime)
				{
					return false;
				}
				if (now >= this.nextCheckTime)
				{
					this.nextCheckTime = now + this.interval;
					if (this.networkManager.State == NetworkManager.NetworkState.Connected)
					{
						return false;
					}
				}
				return true;
			}
		}
	}
}
