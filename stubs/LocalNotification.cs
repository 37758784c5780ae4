// Stand-in for the Android local-notification native plugin's LocalNotification (global): nothing is
// shown here; each notification scheduled or cancelled is recorded in the log.
using System;
using UnityEngine;

public class LocalNotification
{
	const string LogChannel = "LocalNotification";

	/// <summary>A button on a notification, handled by a component of the game.</summary>
	public class Action
	{
		public string Identifier;
		public string Title;
		public string Icon;
		public bool Foreground = true;
		public MonoBehaviour Handler;

		public Action(string identifier, string title, MonoBehaviour handler)
		{
			Identifier = identifier;
			Title = title;
			Handler = handler;
		}
	}

	/// <summary>Schedules a notification delay from now under id and returns the id.</summary>
	public static int SendNotification(int id, TimeSpan delay, string title, string message, Color32 bgColor, bool sound, bool vibrate, bool lights, string bigIcon, string smallIcon, string soundName, string channel, string trackingName, params Action[] actions)
	{
		string[] actionIds = actions == null ? new string[0] : Array.ConvertAll(actions, a => a.Identifier);
		Logger.InfoCh(LogChannel, "scheduled", id, "in", delay, "title:", title, "message:", message, "channel:", channel, "tracking:", trackingName, "actions:", string.Join(",", actionIds));
		return id;
	}

	public static void CancelNotification(int id)
	{
		Logger.InfoCh(LogChannel, "cancelled", id);
	}
}
