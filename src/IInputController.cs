/*
 * Tickable input controller initialised with a game session, exposing go and user-pause flags.
 */
using UnityEngine;

public interface IInputController : ITickable {
    RoadRunner Runner { get; }
    void Init(GameSessionModel gameSession);
    void CleanTimescale();
    bool Go { get; }
    bool UserPause { get; }
}
