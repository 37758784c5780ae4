using System;
using UnityEngine;

namespace com.torvinex.pangolin.network
{
	/// <summary>
	/// Waits while the network manager tries to connect: it checks every interval seconds and
	/// gives up after timeout seconds. Owned by issue 6.
	/// </summary>
	public class TryConnectYieldInstruction : CustomYieldInstruction
	{
		private readonly NetworkManager networkManager;
		private readonly float interval;
		private readonly float timeout;

		public TryConnectYieldInstruction(NetworkManager networkManager, float interval, float timeout)
		{
			this.networkManager = networkManager;
			this.interval = interval;
			this.timeout = timeout;
		}

		public override bool keepWaiting
		{
			get
			{
				throw new NotImplementedException();
			}
		}
	}
}
