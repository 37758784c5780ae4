using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Animates a reward as a stack of cards dealt out one by one.
/// </summary>
public class CardStackAnimator : MonoBehaviour
{
	/// <summary>
	/// Deals the extra cards (the reward's quantity less the first), as a coroutine.
	/// </summary>
	public IEnumerator RunAnimator(int extraCards)
	{
		throw new NotImplementedException();
	}
}
