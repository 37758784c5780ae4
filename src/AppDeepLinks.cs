using System;
using UnityEngine;

/// <summary>
/// App's sibling component that receives deep links and hands them to the profile.
/// </summary>
public class AppDeepLinks : MonoBehaviour
{
	public void SetupDeepLinkCallbacks()
	{
		throw new NotImplementedException();
	}

	public void HandleDeepLink(string link)
	{
		throw new NotImplementedException();
	}
}
