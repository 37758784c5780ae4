/*
 * Anything carrying a settable unsigned instance id, shared by collidables and dodgeables.
 */
using UnityEngine;

public interface IIdentifiable {
    uint InstanceId { get; set; }
}
