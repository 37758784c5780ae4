using UnityEngine;

/// <summary>
/// The in-game radio that plays the music stations off iOS; App instantiates it from the "Radio"
/// prefab and keeps it under itself.
/// </summary>
public class Radio : MonoBehaviour
{
}
