using System.Collections;
using UnityEngine;

/// <summary>
/// The App's coroutine host: a MonoBehaviour on its own kept GameObject that runs coroutines for
/// plain classes.
/// </summary>
public class PangolinCoroutineRunner : MonoBehaviour, IPangolinCoroutineRunner
{
	public Coroutine StartProfiledCoroutine(string name, IEnumerator enumerator)
	{
		return PangolinCoroutineExtensions.StartProfiledCoroutine(this, name, enumerator);
	}
}
