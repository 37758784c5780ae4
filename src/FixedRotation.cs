/*
 * Resets the world rotation to the Rotation Euler angles every frame, which cancels any rotation
 * inherited from a parent.
 */
using UnityEngine;

public class FixedRotation : MonoBehaviour {

    public Vector3 Rotation;

	void Update () {
        transform.rotation = Quaternion.Euler(Rotation);
	}
}
