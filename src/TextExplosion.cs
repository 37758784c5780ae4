using System;
using UnityEngine;

/// <summary>
/// The burst of text ("+25") played where an amount is added.
/// </summary>
public class TextExplosion : MonoBehaviour
{
	public void Setup(int amount)
	{
		throw new NotImplementedException();
	}
}
