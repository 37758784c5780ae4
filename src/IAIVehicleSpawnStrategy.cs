/// <summary>
/// Tickable strategy initialised with a game session and a coroutine runner.
/// </summary>
public interface IAIVehicleSpawnStrategy : ITickable {
    void Init(GameSessionModel gameSession, IPangolinCoroutineRunner coroutineRunner);
}
