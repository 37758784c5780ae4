using System;
using UnityEngine;

/// <summary>
/// A race overlay (screen flash, boss warning, next zone, ...) that shows itself when the session
/// signals its moment.
/// </summary>
public class OverlayWidget : MonoBehaviour
{
	public virtual void Init(GameSessionModel gameSession)
	{
		throw new NotImplementedException();
	}
}
