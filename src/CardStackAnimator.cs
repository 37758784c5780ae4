using System.Collections;
using UnityEngine;

/// <summary>
/// Animates a reward as a stack of cards dealt out one by one.
/// </summary>
public class CardStackAnimator : MonoBehaviour
{
	[SerializeField] private Transform card;
	[SerializeField] private Vector3 cardOffset = new Vector3(4f, 4f, 0f);
	[SerializeField] private float dealInterval = 0.1f;

	/// <summary>
	/// Deals the extra cards (the reward's quantity less the first), as a coroutine: each is a copy
	/// of the card laid a step further along the stack.
	/// </summary>
	public IEnumerator RunAnimator(int extraCards)
	{
		for (int i = 0; i < extraCards; i++)
		{
			if (this.card)
			{
				Transform dealt = Instantiate(this.card, this.card.parent);
				dealt.localPosition = this.card.localPosition + this.cardOffset * (i + 1);
			}
			yield return new WaitForSeconds(this.dealInterval);
		}
	}
}
