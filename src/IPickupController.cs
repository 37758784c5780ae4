/*
 * Controller for one pickup model in a game session, taking collisions both from its view and from
 * other collidables.
 */
using UnityEngine;

public interface IPickupController : IController, ITickableDestroyable, ITickable {
    void Init(GameSessionModel gameSession, PickupModel vehicle);
    void CollisionEventFromView(VehicleModel otherEntity, Vector3 point);
    void HandleCollision(ICollidable other);
}
