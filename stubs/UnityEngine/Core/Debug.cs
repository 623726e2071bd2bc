// Stand-in for Unity's Debug, Logger and log handler (UnityEngine is not available here): messages go
// to the console and to Application.logMessageReceived, as in a Unity player log.
using System;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public interface ILogHandler
	{
		void LogFormat(LogType logType, Object context, string format, params object[] args);
		void LogException(Exception exception, Object context);
	}

	public interface ILogger : ILogHandler
	{
		ILogHandler logHandler { get; set; }
		bool logEnabled { get; set; }
		LogType filterLogType { get; set; }
		bool IsLogTypeAllowed(LogType logType);
		void Log(LogType logType, object message);
		void Log(LogType logType, object message, Object context);
		void Log(LogType logType, string tag, object message);
		void Log(object message);
		void Log(string tag, object message);
		void LogWarning(string tag, object message);
		void LogError(string tag, object message);
		void LogFormat(LogType logType, string format, params object[] args);
		void LogException(Exception exception);
	}

	/// <summary>The player's default handler: writes to the console and raises Application.logMessageReceived.</summary>
	internal sealed class ConsoleLogHandler : ILogHandler
	{
		public void LogFormat(LogType logType, Object context, string format, params object[] args)
		{
			// With no args the format is written as it stands, braces included; Unity's handler
			// passes it through string.Format even then.
			string text = args == null || args.Length == 0 ? format : string.Format(format, args);
			Write(logType, text, "");
		}

		public void LogException(Exception exception, Object context) => Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");

		internal static void Write(LogType type, string text, string stack)
		{
			if (Debug.WriteToConsole)
			{
				string prefix = type == LogType.Log ? "" : "[" + type + "] ";
				Console.WriteLine(prefix + text);
			}
			Application.RaiseLog(text, stack, type);
		}
	}

	public class Logger : ILogger
	{
		public ILogHandler logHandler { get; set; }
		public bool logEnabled { get; set; } = true;
		public LogType filterLogType { get; set; } = LogType.Log;

		public Logger(ILogHandler logHandler) { this.logHandler = logHandler; }

		/// <summary>
		/// When filterLogType is Exception, every type passes here, since Exception is the highest
		/// value; Unity then lets only exceptions through.
		/// </summary>
		public bool IsLogTypeAllowed(LogType logType) => logEnabled && (logType == LogType.Exception || logType <= filterLogType);
		private static string Text(object message) => message == null ? "Null" : message is IFormattable f ? f.ToString(null, System.Globalization.CultureInfo.InvariantCulture) : message.ToString();

		public void Log(LogType logType, object message) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, null, "{0}", Text(message)); }
		public void Log(LogType logType, object message, Object context) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, context, "{0}", Text(message)); }
		public void Log(LogType logType, string tag, object message) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, null, "{0}: {1}", tag, Text(message)); }
		public void Log(object message) => Log(LogType.Log, message);
		public void Log(string tag, object message) => Log(LogType.Log, tag, message);
		/// <summary>
		/// The context is dropped here and in the tag overloads below; Unity's Logger passes it on
		/// to the handler.
		/// </summary>
		public void Log(string tag, object message, Object context) => Log(LogType.Log, tag, message);
		public void LogWarning(string tag, object message) => Log(LogType.Warning, tag, message);
		public void LogWarning(string tag, object message, Object context) => Log(LogType.Warning, tag, message);
		public void LogError(string tag, object message) => Log(LogType.Error, tag, message);
		public void LogError(string tag, object message, Object context) => Log(LogType.Error, tag, message);
		public void LogFormat(LogType logType, string format, params object[] args) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, null, format, args); }
		public void LogFormat(LogType logType, Object context, string format, params object[] args) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, context, format, args); }
		public void LogException(Exception exception) { if (logEnabled) logHandler.LogException(exception, null); }
		public void LogException(Exception exception, Object context) { if (logEnabled) logHandler.LogException(exception, context); }
	}

	public static class Debug
	{
		/// <summary>Stand-in switch: tests turn the console echo off; Application.logMessageReceived still fires.</summary>
		public static bool WriteToConsole = true;

		public static ILogger unityLogger { get; } = new Logger(new ConsoleLogHandler());

		public static void Log(object message) => unityLogger.Log(LogType.Log, message);
		public static void Log(object message, Object context) => unityLogger.Log(LogType.Log, message, context);
		public static void LogWarning(object message) => unityLogger.Log(LogType.Warning, message);
		public static void LogWarning(object message, Object context) => unityLogger.Log(LogType.Warning, message, context);
		public static void LogError(object message) => unityLogger.Log(LogType.Error, message);
		public static void LogError(object message, Object context) => unityLogger.Log(LogType.Error, message, context);
		public static void LogException(Exception exception) => unityLogger.LogException(exception, null);
		public static void LogException(Exception exception, Object context) => unityLogger.LogException(exception, context);
		public static void LogFormat(string format, params object[] args) => unityLogger.LogFormat(LogType.Log, format, args);
		public static void Assert(bool condition) { if (!condition) unityLogger.Log(LogType.Assert, "Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) unityLogger.Log(LogType.Assert, message); }
		/// <summary>
		/// This and the other Draw methods do nothing here; Unity draws the line in the Scene view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true) { }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }
		/// <summary>
		/// Does nothing here; in the Editor, Unity pauses play.
		/// </summary>
		public static void Break() { }
	}
}
