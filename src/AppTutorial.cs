using System;
using com.torvinex.eventbus;
using UnityEngine;

/// <summary>
/// App's sibling component that runs the onboarding flow (tutorial phases) over the menus.
/// </summary>
public class AppTutorial : MonoBehaviour
{
	/// <summary>
	/// Starts the tutorial runner paused; it stays paused until the returned token is released.
	/// </summary>
	public SALocker.LockToken ActivatePaused(IPangolinCoroutineRunner runner)
	{
		throw new NotImplementedException();
	}

	public void InitWithBus(EventBus bus)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Starts the next onboarding flow whose requirements the profile meets.
	/// </summary>
	public void CheckOnboardingFlow()
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// True while a tutorial phase is running or waiting to run.
	/// </summary>
	public bool HasAnythingToDo()
	{
		throw new NotImplementedException();
	}
}
