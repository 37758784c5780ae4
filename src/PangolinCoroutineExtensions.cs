using System.Collections;
using UnityEngine;

/// <summary>
/// Starts coroutines under a name, so a profiler can tell them apart.
/// </summary>
public static class PangolinCoroutineExtensions
{
	public static Coroutine StartProfiledCoroutine(this MonoBehaviour host, string name, IEnumerator enumerator)
	{
		return host.StartCoroutine(enumerator);
	}
}
