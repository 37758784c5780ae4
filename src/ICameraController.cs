/*
 * Camera controller contract with a single late-tick step taking the frame's delta time.
 */
using UnityEngine;

public interface ICameraController {
    void LateTick(float deltaTime);
}
