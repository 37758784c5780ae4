using System;
using UnityEngine;

/// <summary>
/// App's sibling component that receives deep links and hands them to the profile.
/// </summary>
public class AppDeepLinks : MonoBehaviour
{
	/// <summary>
	/// Listens for the links that open the running app, and takes the link the app was launched
	/// with, if any. Called once the profile is loaded.
	/// </summary>
	public void SetupDeepLinkCallbacks()
	{
		Application.deepLinkActivated -= this.HandleDeepLink;
		Application.deepLinkActivated += this.HandleDeepLink;

		if (!string.IsNullOrEmpty(Application.absoluteURL))
		{
			this.HandleDeepLink(Application.absoluteURL);
		}
	}

	public void HandleDeepLink(string link)
	{
		throw new NotImplementedException();
	}

	private void OnDestroy()
	{
		Application.deepLinkActivated -= this.HandleDeepLink;
	}
}
