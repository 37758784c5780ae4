/// <summary>
/// Receives an update step along with the elapsed time as a float.
/// </summary>
public interface ITickable
{
    void Tick( float deltaTime );
}
