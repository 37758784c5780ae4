using System;
using System.Collections;
using System.Collections.Generic;
using com.torvinex.eventbus;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using pangolin.Utility;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// App's sibling component that runs the onboarding flow (tutorial phases) over the menus, one
/// phase at a time on its own sequence runner.
/// </summary>
public class AppTutorial : MonoBehaviour
{
	/// <summary>
	/// How long a phase waits for its object to come on screen.
	/// </summary>
	private const float ObjectWaitSeconds = 10f;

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

		this.StartFirstFlow(GameConfigHandler.Instance.Data.OnboardingFlows, App.Instance.Profile);
	}

	/// <summary>
	/// Queues the phases of the first of the flows that the profile has not finished and whose
	/// requirements it meets.
	/// </summary>
	public void StartFirstFlow(IEnumerable<OnboardingFlowTemplate> flows, PlayerProfile profile)
	{
		foreach (OnboardingFlowTemplate flow in flows)
		{
			if (!profile.Onboarding.HasCompleted(flow) && flow.CheckRequirements(profile))
			{
				for (int index = 0; index < flow.phases.Length; index++)
				{
					this.runner.QueueAppend(this.PhaseTask, flow, index);
				}
				return;
			}
		}
	}

	/// <summary>
	/// Shows the phase once its object is on screen, and finishes it when the player acts on the
	/// object: presses it when it is a button, else touches it, which takes it off the screen (the
	/// starting HUD gives way to play). The last phase finished finishes the flow. When the object
	/// does not come on screen, the rest of the flow is dropped, so the flow starts over at the
	/// next check.
	/// </summary>
	private IEnumerator PhaseTask(OnboardingFlowTemplate flow, int index)
	{
		TutorialPhaseTemplate phase = flow.phases[index];
		GameObject target = null;
		for (float waited = 0f; target == null; waited += Time.unscaledDeltaTime)
		{
			if (waited > ObjectWaitSeconds)
			{
				Logger.ErrorCh("tutorial", ErrorCodes.TutorialObjectNotFound, "Tutorial phase", flow.id, phase.name + ":", phase.objectName, "not on screen");
				this.runner.Clear();
				yield break;
			}
			yield return null;
			target = Array.Find(FindObjectsOfType<GameObject>(), o => o.name == phase.objectName);
		}

		Logger.InfoCh("tutorial", "Tutorial phase shown:", flow.id, phase.name);
		this.bus.Fire(new TutorialPhaseShown { OnboardingFlowTemplate = flow, TutorialPhaseTemplate = phase });
		Button button = target.GetComponent<Button>();
		if (button != null)
		{
			bool pressed = false;
			UnityAction press = () => pressed = true;
			button.onClick.AddListener(press);
			yield return new WaitUntil(() => pressed);
			button.onClick.RemoveListener(press);
		}
		else
		{
			yield return new WaitWhile(() => target != null && target.activeInHierarchy);
		}

		Logger.InfoCh("tutorial", "Tutorial phase finished:", flow.id, phase.name);
		this.bus.Fire(new TutorialPhaseFinished { OnboardingFlowTemplate = flow, TutorialPhaseTemplate = phase });
		PangolinAnalytics.TrackTutorial(flow.id, index, phase.name);
		if (index == flow.phases.Length - 1)
		{
			App.Instance.Profile.Onboarding.Complete(flow);
		}
	}

	/// <summary>
	/// True while a tutorial phase is running or waiting to run.
	/// </summary>
	public bool HasAnythingToDo()
	{
		return this.runner.HasAnythingToDo();
	}
}
