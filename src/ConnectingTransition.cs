using UnityEngine;

/// <summary>
/// The "connecting" cover shown over everything while the game must be online and is not.
/// </summary>
public class ConnectingTransition : MonoBehaviour
{
}
