// Stand-in for the Unity engine's Debug (UnityEngine): writes the log to the console.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>The stand-in runs as a release build.</summary>
		public static bool isDebugBuild { get { return false; } }

		public static void Log(object message) { Console.WriteLine(message); }
		/// <summary>
		/// The context is ignored here, while Unity uses it to point at the message's object.
		/// </summary>
		public static void Log(object message, Object context) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogWarning(object message, Object context) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
		public static void LogError(object message, Object context) { Console.Error.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
		public static void LogFormat(string format, params object[] args) { Console.WriteLine(format, args); }
		public static void LogErrorFormat(string format, params object[] args) { Console.Error.WriteLine("Error: " + string.Format(format, args)); }
		public static void LogWarningFormat(string format, params object[] args) { Console.WriteLine("Warning: " + string.Format(format, args)); }
		/// <summary>
		/// This is always checked here, while Unity compiles Assert calls out of builds without
		/// UNITY_ASSERTIONS.
		/// </summary>
		public static void Assert(bool condition) { if (!condition) Console.Error.WriteLine("Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) Console.Error.WriteLine("Assertion failed: " + message); }
	}
}
