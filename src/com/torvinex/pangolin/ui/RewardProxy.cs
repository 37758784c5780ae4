using System;
using com.torvinex.pangolin.config;
using UnityEngine;

namespace com.torvinex.pangolin.ui
{
	/// <summary>
	/// The template of a reward's look in the reward screens; CloneInner makes a copy showing a
	/// given reward.
	/// </summary>
	public class RewardProxy : MonoBehaviour
	{
		/// <summary>
		/// A copy of the reward's look filled in for the reward; null when it cannot show it.
		/// </summary>
		public GameObject CloneInner(IRewardProxy reward)
		{
			throw new NotImplementedException();
		}
	}
}
