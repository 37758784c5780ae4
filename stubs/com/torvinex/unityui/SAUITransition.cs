// Stand-in for the maker's UI framework's SAUITransition (com.torvinex.unityui): a full-screen
// transition view, held up by an SAUITransitionLock: it plays its fade in, stays until the lock
// is released, plays its fade out and destroys itself.
using System.Collections;
using UnityEngine;

namespace com.torvinex.unityui
{
	public class SAUITransition : MonoBehaviour
	{
		[SerializeField]
		UIAnimSequence fadeIn;

		[SerializeField]
		UIAnimSequence fadeOut;

		/// <summary>Runs the transition for the lock, which tells its progress.</summary>
		public void Run(SAUITransitionLock transitionLock, RootUIController.UITransitionController controller)
		{
			transitionLock.FadingIn = true;
			StartCoroutine(RunTransition(transitionLock, controller));
		}

		IEnumerator RunTransition(SAUITransitionLock transitionLock, RootUIController.UITransitionController controller)
		{
			if (this.fadeIn)
			{
				yield return this.fadeIn.PlayYieldable();
			}
			transitionLock.FadingIn = false;

			while (!transitionLock.IsReleased)
			{
				yield return null;
			}

			controller.State = RootUIController.UITransitionController.States.VisibleIn;
			if (this.fadeOut)
			{
				yield return this.fadeOut.PlayYieldable();
			}
			transitionLock.FadedOut = true;
			controller.TransitionEnded();
			Destroy(gameObject);
		}
	}
}
