using UnityEngine;

/// <summary>
/// Both ITickable and ITickableDestroyable are listed, but they share one Tick method.
/// </summary>
public interface IVehicleController : IController, ITickable, ITickableDestroyable
{
    /// <summary>
    /// Initializes the controller
    /// </summary>
    /// <param name="gameSession">The game session the controller belongs to</param>
    /// <param name="vehicle">The vehicle entity this controller belongs to</param>
    void Init(GameSessionModel gameSession, VehicleModel vehicle);

    /// <summary>
    /// Register an collision that occurred between this vehicle and another provides an point in space that the collision occurred
    /// This method may be called at a time where the collision can not be directly handled
    /// </summary>
    /// <param name="otherVehicle">The vehicle which this vehicle collide with.</param>
    /// <param name="point">The 3d point in space the the collision occured at</param>
    void CollisionEventFromView(VehicleModel otherVehicle, Vector3 point);

    /// <summary>
    /// Handle the result of an collision with the another collidasble object.
    /// Collisions MUST be handled by the controllers in two steps.
    /// The first step is to register any collisions that occur by calling <seealso cref="CollisionEventFromView(VehicleModel, Vector3)"/>
    /// after the tick has occured and before the game mechianics update in which collisions are handled.
    /// The second step is to actually handle the collision. This is implemnted by calling this method, typically from the collision engine during
    /// the game-mechanics update cycle.    
    ///
    /// </summary>
    /// <param name="other">The other object the vehicle has collided with.</param>
    void HandleCollision(ICollidable other);

    /// <summary>
    /// Handle the vehicle's results of dodging something
    /// </summary>
    void HandleDodge(IDodgeable other, Vector3 position);

}
