/*
 * Controller for one obstacle model in a game session, taking collisions both from its view and
 * from other collidables.
 */
using UnityEngine;

public interface IObstacleController : IController, ITickableDestroyable, ITickable {
    void Init(GameSessionModel gameSession, ObstacleModel obstacle);
    void CollisionEventFromView(VehicleModel otherVehicle, Vector3 point);
    void HandleCollision(ICollidable other);
}
