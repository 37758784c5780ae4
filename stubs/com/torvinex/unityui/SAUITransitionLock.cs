// Stand-in for the maker's UI framework's SAUITransitionLock (com.torvinex.unityui): holds a
// full-screen transition up: it fades in, stays until released, then fades out. The transition
// that shows it sets FadingIn and FadedOut.
using System.Collections;

namespace com.torvinex.unityui
{
	public class SAUITransitionLock
	{
		/// <summary>Whether the transition is still fading in (the screen is not yet covered).</summary>
		public bool FadingIn { get; set; }

		/// <summary>Whether the transition has faded out after its release.</summary>
		public bool FadedOut { get; set; }

		/// <summary>Whether Release has been called.</summary>
		public bool IsReleased { get; private set; }

		/// <summary>Lets the transition fade out.</summary>
		public void Release()
		{
			IsReleased = true;
		}

		/// <summary>Waits, as a coroutine, until the transition has faded out.</summary>
		public IEnumerator WaitForFadeOut()
		{
			while (!FadedOut)
			{
				yield return null;
			}
		}
	}
}
