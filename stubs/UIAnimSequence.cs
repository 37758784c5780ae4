// Stand-in for the maker's UI framework's UIAnimSequence (global): a tagged animation of a UI
// element, played as a DOTween sequence; it tells when it completes. Its steps are part of the
// prefab, which is a blank placeholder here, so the sequence holds no tweens and completes on the
// next tween update after it is played.
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class UIAnimSequence : MonoBehaviour
{
	[Serializable]
	public class SequenceEvents
	{
		/// <summary>Invoked when a played sequence completes with its callbacks.</summary>
		public UnityEvent OnSequenceComplete = new UnityEvent();
	}

	/// <summary>The tag that PlaySequence plays this animation by.</summary>
	public string Tag;

	public SequenceEvents Events = new SequenceEvents();

	Action pendingOnComplete;

	/// <summary>The DOTween sequence of the last Cache or trigger; null before, or after Reset.</summary>
	public Sequence Sequence { get; private set; }

	/// <summary>Builds the sequence, paused, if it is not built yet.</summary>
	public void Cache()
	{
		if (Sequence == null)
		{
			Sequence = DOTween.Sequence().AppendCallback(HandleSequenceComplete);
			Sequence.Pause();
		}
	}

	/// <summary>Plays the animation from its start and gives its sequence; onComplete is called when it completes.</summary>
	public Sequence OnTriggerSequence(Action onComplete = null)
	{
		Reset();
		Cache();
		this.pendingOnComplete = onComplete;
		return Sequence.Play();
	}

	public bool IsPlaying()
	{
		return Sequence != null && Sequence.IsPlaying();
	}

	/// <summary>Jumps to the end; with callbacks the completion is told as if it had played.</summary>
	public void Skip(bool withCallbacks)
	{
		if (Sequence != null)
		{
			Sequence.Complete(withCallbacks);
		}
	}

	/// <summary>Stops the animation where it is and drops its sequence.</summary>
	public void Reset()
	{
		if (Sequence != null)
		{
			Sequence.Kill();
			Sequence = null;
		}
		this.pendingOnComplete = null;
	}

	/// <summary>Plays the animation; the returned routine waits until it has finished.</summary>
	public IEnumerator PlayYieldable()
	{
		OnTriggerSequence();
		return WaitWhilePlaying();
	}

	/// <summary>Plays every animation with the tag on the object and its children, and gives them.</summary>
	public static List<UIAnimSequence> PlaySequence(GameObject obj, string tag)
	{
		List<UIAnimSequence> played = new List<UIAnimSequence>();
		foreach (UIAnimSequence sequence in obj.GetComponentsInChildren<UIAnimSequence>(true))
		{
			if (sequence.Tag == tag)
			{
				sequence.OnTriggerSequence();
				played.Add(sequence);
			}
		}
		return played;
	}

	IEnumerator WaitWhilePlaying()
	{
		while (IsPlaying())
		{
			yield return null;
		}
	}

	void HandleSequenceComplete()
	{
		Action onComplete = this.pendingOnComplete;
		this.pendingOnComplete = null;
		Events.OnSequenceComplete.Invoke();
		if (onComplete != null)
		{
			onComplete();
		}
	}
}
