/// <summary>
/// Tickable pickup spawner strategy set up with a game session.
/// </summary>
public interface IPickupSpawnerStrategy : ITickable {
    void Init(GameSessionModel gameSession);
}
