// Stand-in for Unity's Application, Screen and PlayerPrefs (UnityEngine is not available here).
// Paths point at folders on this machine; SELVILIN_DATA moves the player's data folder.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian = 18, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		public static event Action quitting;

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

		public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);

		public static void Quit() => Quit(0);
		public static void Quit(int exitCode)
		{
			if (Engine.QuitRequested) return;
			Engine.QuitRequested = true;
			quitting?.Invoke();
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

	/// <summary>Preferences kept in memory for the run, as the player keeps them until Save.</summary>
	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, object> _values = new Dictionary<string, object>();
		public static void SetInt(string key, int value) => _values[key] = value;
		public static void SetFloat(string key, float value) => _values[key] = value;
		public static int GetInt(string key, int defaultValue = 0) => _values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => _values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => _values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		public static void Save() { }
	}
}
