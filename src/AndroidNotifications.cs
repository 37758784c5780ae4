/*
 * Schedules and cancels device notifications through LocalNotification, and keeps the ids it hands
 * out so they can be cancelled later. Each enqueue takes the next id from a counter, appends it to
 * a comma-separated list stored in PlayerPrefs, and then sends the notification.
 * ClearNotifications cancels every stored id and deletes the list. PlayerPrefs.Save is only called
 * from FinishedAddingNotifications, so callers end a batch of enqueues with that call.
 */
using System.Linq;
using System.Collections.Generic;
using com.torvinex.pangolin.config;
using UnityEngine;

public class AndroidNotifications : INotifications
{
	private const string NOTIFICATION_ID_PREF = "torvinex.LocalNotificationIds";
	/// <summary>
	/// Starts at the current Unix time in seconds and goes up by one per enqueue.
	/// </summary>
	private static int idCounter = DateUtils.DateTimeToUnixSecs(System.DateTime.Now);

	public void Register()
	{
	}

	public void ClearNotifications()
	{
		// The ids come from PlayerPrefs rather than memory, so notifications scheduled before a
		// restart are cancelled too.
		var ids = GetNotificationIds();
		foreach (var id in ids)
		{
			LocalNotification.CancelNotification(id);
		}
		ClearNotificationIds();
	}

	public void EnqueueNotification(NotificationParameters notification)
	{
		var id = idCounter++;
		var notificationIds = GetNotificationIds();
		notificationIds.Add(id);
		SetNotificationIds(notificationIds);

		int ProductNumber = id;

		// A TimeSpan from now until the target time; it is negative when the target time has
		// already passed.
		var seconds = notification.notificationTime - System.DateTime.UtcNow;
		var title = notification.androidTitle;
		var body = notification.androidBody;
		var color = notification.backgroundColour;
		var smallIcon = notification.icon;
		var largeIcon = notification.image;
		var trackingName = notification.trackingName;

		LocalNotification.SendNotification(ProductNumber, seconds, title, body, color, true, true, true, largeIcon, smallIcon, null, "default", trackingName, System.Array.ConvertAll(notification.actions, n =>
			new LocalNotification.Action(n.identifier, Lang.Tran(n.title_id), App.Instance)
			{ Foreground = n.foreground, Icon = n.icon }
		));
	}

	public void FinishedAddingNotifications()
	{
		PlayerPrefs.Save();
	}

	private static void SetNotificationIds(List<int> notificationIds)
	{
		// For example, ids [5, 6] are stored as "5,6".
		PlayerPrefs.SetString(NOTIFICATION_ID_PREF, string.Join(",", notificationIds.Select(i => i.ToString()).ToArray()));
	}

	private static List<int> GetNotificationIds()
	{
		var notificationIdsString = PlayerPrefs.GetString(NOTIFICATION_ID_PREF, string.Empty);
		// A missing or empty key means no ids have been stored, so the list is empty.
		if (string.IsNullOrEmpty(notificationIdsString)) return new List<int>();
		return notificationIdsString.Split(',').Select(int.Parse).ToList();
	}

	private static void ClearNotificationIds()
	{
		PlayerPrefs.DeleteKey(NOTIFICATION_ID_PREF);
	}

}
