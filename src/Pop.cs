using System;
using UnityEngine;

/// <summary>
/// A pop (scale punch) animation of its GameObject.
/// </summary>
public class Pop : MonoBehaviour
{
	public void PopBegin(bool show)
	{
		throw new NotImplementedException();
	}
}
