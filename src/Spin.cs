/*
 * Rotates its object every frame by DegreesPerSecond scaled by frame time, in self or world space,
 * through the transform cached in Awake.
 */
using UnityEngine;

public class Spin : MonoBehaviour {
	public Vector3 DegreesPerSecond = new Vector3(0,360,0);
	public Space RotationSpace = Space.Self;

    Transform _CachedTransform;
    public Transform CachedTransform
    {
        get
        {
            return _CachedTransform;
        }
    }

	void Awake() {
        _CachedTransform = transform;
	}

	public void Update() {
		CachedTransform.Rotate(DegreesPerSecond * Time.deltaTime, RotationSpace);
	}
}
