// Stand-in for the maker's UI framework's RootUIController (global): the base of a game's root
// UI; its UITransitionController runs the full-screen transitions (SAUITransition views) between
// the UI's states.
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

		/// <summary>Where the root UI stands; Active while no transition has run, as nothing covers it.</summary>
		public States State { get; set; } = States.Active;

		/// <summary>Whether a transition is running.</summary>
		public bool Transitioning { get; set; }

		/// <summary>The transform that the transitions are shown under; the root UI sets it.</summary>
		public Transform Layer { get; set; }

		int running;

		/// <summary>
		/// Shows the transition prefab at the path and gives the lock that holds it up. While any
		/// transition runs the UI under it is not visible (None), then shows again (VisibleIn),
		/// and is Active once the last has faded out.
		/// </summary>
		public SAUITransitionLock Show(string transitionPath)
		{
			SAUITransition prefab = ResourceCache.Load<SAUITransition>(transitionPath, ResourceCache.Scope.Permanent);
			SAUITransition transition = UnityEngine.Object.Instantiate(prefab, Layer, false);
			SAUITransitionLock transitionLock = new SAUITransitionLock();
			this.running++;
			Transitioning = true;
			State = States.None;
			transition.Run(transitionLock, this);
			return transitionLock;
		}

		internal void TransitionEnded()
		{
			this.running--;
			if (this.running <= 0)
			{
				this.running = 0;
				Transitioning = false;
				State = States.Active;
			}
		}
	}
}
