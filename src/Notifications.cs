/*
 * Passes notification calls to an INotifications implementation through a static class. The
 * implementation is only created outside the Unity editor, so in the editor every call does
 * nothing.
 */
using UnityEngine;
using System.Diagnostics;

/// <summary>
/// Holds everything needed to enqueue one notification; the strings are expected to be already
/// translated.
/// </summary>
public class NotificationParameters
{
	public string trackingName;

	public string iosBody;

	public string androidTitle;

	public string androidBody;

	public string icon;

	public string bigIcon;

	public string image;

	public Color32 backgroundColour;

	public System.DateTime notificationTime;

	public com.torvinex.pangolin.config.LocalNotificationAction[] actions;
}

public static class Notifications
{
	/// <summary>
	/// Stays null in the editor, which is why every method below checks it first.
	/// </summary>
	static private INotifications instance = null;

	static Notifications()
	{
		if (!UnityEngine.Application.isEditor)
		{
			instance = new AndroidNotifications();
		}
	}

	static public void Register()
	{
		if (instance != null)
		{
			instance.Register();
		}
	}

	static public void ClearLocalNotifications()
	{
		if (instance != null)
		{
			instance.ClearNotifications();
		}
	}

	static public void EnqueueNotification(NotificationParameters notification)
	{
		if (instance != null)
		{
			instance.EnqueueNotification(notification);
		}
	}

	static public void FinishedAddingNotifications()
	{
		if (instance != null)
		{
			instance.FinishedAddingNotifications();
		}
	}


	/// <summary>
	/// The Conditional attribute removes calls to these empty loggers unless
	/// DEVICE_NOTIFICATIONS_LOGGING is defined.
	/// </summary>
	[Conditional("DEVICE_NOTIFICATIONS_LOGGING")]
	private static void DebugLog(string channel, object o1, object o2)
	{
	}

	[Conditional("DEVICE_NOTIFICATIONS_LOGGING")]
	private static void DebugLog(string channel, object o1, object o2, object o3)
	{
	}

}
