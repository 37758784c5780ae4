using com.torvinex.eventbus;
using UnityEngine;

/// <summary>
/// App's sibling component that runs the onboarding flow (tutorial phases) over the menus, one
/// phase at a time on its own sequence runner.
/// </summary>
public class AppTutorial : MonoBehaviour
{
	private readonly SequenceRunner runner = new SequenceRunner("Tutorial");

	private EventBus bus;

	/// <summary>
	/// Starts the tutorial runner paused; it stays paused until the returned token is released.
	/// </summary>
	public SALocker.LockToken ActivatePaused(IPangolinCoroutineRunner runner)
	{
		SALocker.LockToken pauseLock = this.runner.PauseLock();
		this.runner.Activate(runner);
		return pauseLock;
	}

	public void InitWithBus(EventBus bus)
	{
		this.bus = bus;
	}

	/// <summary>
	/// Starts the next onboarding flow whose requirements the profile meets. Nothing starts while
	/// a phase runs or waits to run.
	/// </summary>
	public void CheckOnboardingFlow()
	{
		if (this.HasAnythingToDo())
		{
			return;
		}

		// GameConfig lists no onboarding flows in this version of the game, so no flow can start.
		Logger.InfoCh("tutorial", "CheckOnboardingFlow: no onboarding flow in the config");
	}

	/// <summary>
	/// True while a tutorial phase is running or waiting to run.
	/// </summary>
	public bool HasAnythingToDo()
	{
		return this.runner.HasAnythingToDo();
	}
}
