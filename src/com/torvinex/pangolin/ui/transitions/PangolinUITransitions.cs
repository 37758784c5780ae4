using System;
using com.torvinex.unityui;
using UnityEngine;

namespace com.torvinex.pangolin.ui.transitions
{
	/// <summary>
	/// The game's full-screen transitions (a component on the RootUI): loads them and shows one.
	/// </summary>
	public class PangolinUITransitions : MonoBehaviour
	{
		/// <summary>
		/// Loads the account recovery transition now, so it can show without the config.
		/// </summary>
		public void EnsureRecoveryTransitionLoaded()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Loads the transitions the config lists.
		/// </summary>
		public void LoadTransitions(GameConfigHandler config)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Shows one of the loaded transitions, picked at random; null when none is loaded.
		/// </summary>
		public SAUITransitionLock ShowRandomTransition()
		{
			throw new NotImplementedException();
		}
	}
}
