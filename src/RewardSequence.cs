using UnityEngine;

/// <summary>
/// The animations a reward's look plays as it appears and as it goes.
/// </summary>
public class RewardSequence : MonoBehaviour
{
	public UIAnimSequence AppearSequence;
	public UIAnimSequence DisappearSequence;
}
