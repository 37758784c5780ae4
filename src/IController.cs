/// <summary>
/// Tickable, destroyable controller that also exposes an explicit CleanUp step.
/// </summary>
public interface IController : ITickableDestroyable, ITickable {
    void CleanUp();
}
