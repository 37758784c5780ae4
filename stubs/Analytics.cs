// Stand-in for the maker's analytics library's Analytics (global): the session and the loggers;
// each tracked event is recorded in the log and goes to every logger added.
using System;
using System.Collections.Generic;
using com.torvinex.analytics;
using Newtonsoft.Json;

public class Analytics
{
	static readonly Analytics instance = new Analytics();
	static readonly List<AnalyticsLogger> loggers = new List<AnalyticsLogger>();
	static string userId;
	static bool online;
	static DateTime sessionStartTime;

	Analytics()
	{
	}

	public static Analytics GetInstance()
	{
		return instance;
	}

	/// <summary>The id of the current session; empty before the first session starts.</summary>
	public Guid SessionId { get; private set; }

	/// <summary>What the game tells Analytics about itself.</summary>
	public static IApplicationAnalytics ApplicationAnalytics { get; set; }

	/// <summary>Whether a session has started and not ended.</summary>
	public static bool IsStarted { get; private set; }

	/// <summary>Makes a logger of type TLog with the settings (and mapper) and hands it every later event.</summary>
	public static void AddLogger<TLog, TSettings>(TSettings settings, IObjectSchemaMapper mapper = null)
		where TLog : AnalyticsLogger<TSettings>, new()
	{
		TLog logger = new TLog();
		logger.Setup(settings, mapper);
		loggers.Add(logger);
	}

	/// <summary>Takes the player's id for the session parameters.</summary>
	public static void OnLoggedIn(string clide)
	{
		userId = clide;
	}

	/// <summary>Takes whether the game is connected to its server.</summary>
	public static void SetOnline(bool isOnline)
	{
		online = isOnline;
	}

	/// <summary>Starts a new session with a new id.</summary>
	public static void StartSession()
	{
		instance.SessionId = Guid.NewGuid();
		sessionStartTime = DateTime.UtcNow;
		IsStarted = true;
	}

	public static void EndSession()
	{
		IsStarted = false;
	}

	/// <summary>Adds the session's id, the player's id and whether the game is online.</summary>
	public static void AddSessionParameters(Dictionary<string, object> parameters)
	{
		parameters["session:session_id"] = instance.SessionId.ToString();
		parameters["session:user_id"] = userId;
		parameters["session:online"] = online;
	}

	/// <summary>Adds the session parameters and the session's length in seconds.</summary>
	public static void AddSessionEndParameters(Dictionary<string, object> parameters)
	{
		AddSessionParameters(parameters);
		parameters["session:length_secs"] = (long)(DateTime.UtcNow - sessionStartTime).TotalSeconds;
	}

	/// <summary>Records the event in the log and hands it to every logger.</summary>
	public static void TrackEvent(string eventName, Dictionary<string, object> parameters)
	{
		Logger.InfoCh("analytics", "track", eventName, JsonConvert.SerializeObject(parameters));
		foreach (AnalyticsLogger logger in loggers)
		{
			logger.LogEvent(eventName, parameters);
		}
	}
}
