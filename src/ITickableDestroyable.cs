/// <summary>
/// Tickable that also offers TryDestroy, given elapsed time and returning a bool.
/// </summary>
public interface ITickableDestroyable : ITickable
{
    bool TryDestroy( float deltaTime );
}
