using UnityEngine;

/// <summary>
/// A short UI animation (such as the dodge alert) taken from the HUD pool and handed back when it
/// ends.
/// </summary>
public class PooledUIAnimSequence : MonoBehaviour
{
}
