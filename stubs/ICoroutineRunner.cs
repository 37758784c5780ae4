// Stand-in for the maker's shared library ICoroutineRunner (global): something that runs
// coroutines for others, as a MonoBehaviour does.
using System.Collections;
using UnityEngine;

public interface ICoroutineRunner
{
	Coroutine StartCoroutine(IEnumerator routine);
	void StopCoroutine(Coroutine routine);
	void StopAllCoroutines();
	GameObject gameObject { get; }
}
