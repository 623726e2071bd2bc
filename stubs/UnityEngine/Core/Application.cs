// Stand-in for Unity's Application and Screen (UnityEngine is not available here).
// Paths point at folders on this machine; SELVILIN_DATA moves the player's data folder.
using System;
using System.IO;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian = 18, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;

		private static string _dataRoot;
		private static string DataRoot => _dataRoot ??= Environment.GetEnvironmentVariable("SELVILIN_DATA") ?? Path.Combine(Path.GetTempPath(), "selvilin-player");

		public static string dataPath => Dir(Path.Combine(DataRoot, "Data"));
		public static string persistentDataPath => Dir(Path.Combine(DataRoot, "Persistent"));
		public static string temporaryCachePath => Dir(Path.Combine(DataRoot, "Cache"));
		private static string Dir(string p) { Directory.CreateDirectory(p); return p; }

		public static bool isPlaying => true;
		public static bool isFocused => true;
		public static string version => "1.0";
		public static string identifier => "com.selvilin.game";
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

		/// <summary>
		/// Only logs the address in this stub; Unity opens it in the system's handler.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);

		public static void Quit() => Quit(0);
		/// <summary>
		/// The exit code is ignored and the process is not ended here, unlike Unity.
		/// </summary>
		public static void Quit(int exitCode)
		{
			if (Engine.QuitRequested) return;
			Engine.QuitRequested = true;
			Engine.SendToAll("OnApplicationQuit");
		}

		internal static void RaiseLog(string text, string stack, LogType type)
		{
			logMessageReceived?.Invoke(text, stack, type);
		}
	}

	public static class Screen
	{
		public static int width { get; set; } = 1920;
		public static int height { get; set; } = 1080;
	}
}
