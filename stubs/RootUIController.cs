// Stand-in for the maker's UI framework's RootUIController (global): the base of a game's root
// UI; its UITransitionController runs the full-screen transitions between the UI's states.
using System;
using com.torvinex.unityui;
using UnityEngine;

public class RootUIController : MonoBehaviour
{
	public class UITransitionController
	{
		/// <summary>The states of the root UI, in the order a transition goes through them.</summary>
		public enum States
		{
			None,
			VisibleIn,
			Active
		}

		/// <summary>Where the root UI stands; None before any transition has run.</summary>
		public States State { get; set; }

		/// <summary>Whether a transition is running.</summary>
		public bool Transitioning { get; set; }

		/// <summary>Shows the transition prefab at the path and gives the lock that holds it up (issue 4).</summary>
		public SAUITransitionLock Show(string transitionPath)
		{
			throw new NotImplementedException();
		}
	}
}
