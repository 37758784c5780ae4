using UnityEngine;

/// <summary>
/// The "connecting" cover shown over everything while the game must be online and is not. App
/// loads it once and then only shows or hides it.
/// </summary>
public class ConnectingTransition : MonoBehaviour
{
	[SerializeField]
	private UIAnimSequence showSequence;

	private void OnEnable()
	{
		Logger.InfoCh("startup", "Connecting cover shown");
		if (this.showSequence != null)
		{
			this.showSequence.OnTriggerSequence();
		}
	}

	private void OnDisable()
	{
		Logger.InfoCh("startup", "Connecting cover hidden");
	}
}
