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

	/// <summary>
	/// Reads the link's linkref and records it handled; the first time the player follows it,
	/// the profile remembers it and it is recorded redeemed. A link without one is logged.
	/// </summary>
	public void HandleDeepLink(string link)
	{
		string linkref = ReadLinkRef(link);
		if (string.IsNullOrEmpty(linkref))
		{
			Logger.ErrorCh("deeplink", ErrorCodes.DeepLinkError, "Cannot read the deep link", link);
			return;
		}

		Logger.InfoCh("deeplink", "Deep link handled:", linkref);
		PangolinAnalytics.TrackDeeplinkHandled(linkref);
		if (App.Instance.Profile.DeepLink.Follow(linkref))
		{
			PangolinAnalytics.TrackDeeplinkRedeem(linkref);
		}
	}

	/// <summary>
	/// The linkref parameter of the link's query; null when the link is not an address or has none.
	/// </summary>
	private static string ReadLinkRef(string link)
	{
		Uri uri;
		if (!Uri.TryCreate(link, UriKind.Absolute, out uri))
		{
			return null;
		}
		foreach (string parameter in uri.Query.TrimStart('?').Split('&'))
		{
			if (parameter.StartsWith("linkref=", StringComparison.Ordinal))
			{
				return Uri.UnescapeDataString(parameter.Substring("linkref=".Length));
			}
		}
		return null;
	}

	private void OnDestroy()
	{
		Application.deepLinkActivated -= this.HandleDeepLink;
	}
}
