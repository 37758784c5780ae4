using UnityEngine;

/// <summary>
/// The stars of a drone's rating: one object a star, shown up to the rating.
/// </summary>
public class UnlockedStarSprite : MonoBehaviour
{
	public GameObject[] Stars;

	public void Setup(int rating)
	{
		for (int i = 0; i < Stars.Length; i++)
		{
			GameObjectUtils.SetActiveIfExists(Stars[i], i < rating);
		}
	}
}
