using System;
using UnityEngine;

/// <summary>
/// The stars of a drone's rating.
/// </summary>
public class UnlockedStarSprite : MonoBehaviour
{
	public void Setup(int rating)
	{
		throw new NotImplementedException();
	}
}
