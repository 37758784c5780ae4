/// <summary>
/// Identifiable object that supplies a damage source and reacts to collisions with another
/// collidable.
/// </summary>
public interface ICollidable : IIdentifiable {
    DamageSource GetDamageSource();
    void OnCollision(ICollidable other);
}
