using System;
using UnityEngine;

/// <summary>
/// The "new" badge, with an optional count.
/// </summary>
public class RoosterSymbol : MonoBehaviour
{
	public void Setup(bool show, int count = 0)
	{
		throw new NotImplementedException();
	}
}
