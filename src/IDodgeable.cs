/*
 * Identifiable object notified of a dodge involving another dodgeable at a world position.
 */
using UnityEngine;

public interface IDodgeable : IIdentifiable {
    void OnDodge(IDodgeable other, Vector3 position);
}
