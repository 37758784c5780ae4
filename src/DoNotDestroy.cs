using UnityEngine;

/// <summary>
/// Keeps this object alive when scenes change. This is set in Start, so it is not yet set on the
/// object's first frame.
/// </summary>
public class DoNotDestroy : MonoBehaviour {

	// Use this for initialization
	void Start () {
        DontDestroyOnLoad(gameObject);
    }
}
