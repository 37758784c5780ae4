using System;
using com.torvinex.eventbus;
using UnityEngine;

/// <summary>
/// App's sibling component that starts and ends races; GameRunner is null outside a race.
/// </summary>
public class AppRace : MonoBehaviour
{
	public GameRunner GameRunner { get; private set; }

	public void Init(EventBus bus, IPangolinCoroutineRunner runner)
	{
		throw new NotImplementedException();
	}
}
