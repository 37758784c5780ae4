using UnityEngine;

/// <summary>
/// The social sign-in overlay on the menus ("UIPrefabs/SocialLoginOverlay"): it shows while the
/// player is not signed in to the social platform, which here is always.
/// </summary>
public class SocialLoginOverlay : MonoBehaviour
{
	private void Start()
	{
		Logger.LogCh("startup", "Social login overlay shown");
	}
}
