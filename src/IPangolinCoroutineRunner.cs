using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// interface proxy for PangolinCoroutineRunner
/// </summary>
public interface IPangolinCoroutineRunner : ICoroutineRunner {
    Coroutine StartProfiledCoroutine(string name, IEnumerator enumerator);

    /// <summary>
    /// Redeclared so the host GameObject is also reachable through this interface.
    /// </summary>
    GameObject gameObject { get; } //from ICoroutineRunner
}
