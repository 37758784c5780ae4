// Stand-in for the maker's shared logger (reached as Logger, TorviNex.Logger.Logger,
// SpaceApe.Logger.Logger and Torvinex.Utils.Logger): prints each line to the console with its
// level and channel.
using System;
using System.Text;
using TorviNex;

public class Logger
{
	public static class Channels
	{
		public const string Game = "Game";
	}

	/// <summary>Every line that the logger printed, for whoever reads the log back.</summary>
	public static event Action<string> LinePrinted;

	public static CharArray Start() { return new CharArray(); }

	public static void LogCh(string channel, params object[] args) { Print("LOG", channel, args); }
	public static void InfoCh(string channel, params object[] args) { Print("INFO", channel, args); }
	public static void WarnCh(string channel, params object[] args) { Print("WARN", channel, args); }
	public static void ErrorCh(string channel, params object[] args) { Print("ERROR", channel, args); }
	/// <summary>An error with the number that identifies where it was raised.</summary>
	public static void ErrorCh(string channel, int errorId, params object[] args) { Print("ERROR #" + errorId, channel, args); }

	public static void Debug(CharArray log, string channel) { Print("DEBUG", channel, log); }
	public static void Info(CharArray log, string channel) { Print("INFO", channel, log); }
	public static void Warn(CharArray log, string channel) { Print("WARN", channel, log); }
	public static void Info(params object[] args) { Print("INFO", null, args); }
	public static void Warn(params object[] args) { Print("WARN", null, args); }
	public static void Error(params object[] args) { Print("ERROR", null, args); }
	public static void Error(CharArray log, LogPriority priority, string channel) { Print("ERROR " + priority, channel, log); }
	public static void Error(CharArray log, int errorId, Exception exception, string channel) { Print("ERROR #" + errorId, channel, log, exception); }

	static void Print(string level, string channel, params object[] args)
	{
		var line = new StringBuilder();
		line.Append('[').Append(level).Append(']');
		if (channel != null) line.Append(" [").Append(channel).Append(']');
		foreach (object arg in args)
		{
			line.Append(' ').Append(arg == null ? "null" : arg.ToString());
		}
		string text = line.ToString();
		Console.WriteLine(text);
		Action<string> printed = LinePrinted;
		if (printed != null) printed(text);
	}
}
