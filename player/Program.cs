// The start: the host part that Unity's player would be. It registers a builder for each scene the
// game loads, loads the first one, runs the frame loop and hands typed lines to the game as input.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace SELVILIN.Player
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			Engine.Reset();
			Scenes.RegisterAll();
			SceneManager.LoadScene(0);
			Engine.Step();
			Console.WriteLine("SELVILIN player. Commands: frames <n>, screen, quit");
			string line;
			while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
			{
				if (!Run(line.Trim())) break;
			}
			return 0;
		}

		/// <summary>Runs one typed command; false once the player quits.</summary>
		public static bool Run(string line)
		{
			string[] parts = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0) return true;
			string arg = parts.Length > 1 ? parts[1] : "";
			switch (parts[0])
			{
				case "frames":
					Engine.Step(int.TryParse(arg, out int n) && n > 0 ? n : 1);
					break;
				case "screen":
					Console.WriteLine(Screen());
					break;
				case "quit":
					Application.Quit();
					return false;
				default:
					Console.WriteLine("Unknown command: " + parts[0]);
					break;
			}
			return !Engine.QuitRequested;
		}

		/// <summary>What a person would see: the active scene and its active objects.</summary>
		public static string Screen()
		{
			var lines = new List<string> { "[scene " + SceneManager.GetActiveScene().name + "]" };
			foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects().Where(g => g.activeInHierarchy))
				Describe(root.transform, 0, lines);
			return string.Join(Environment.NewLine, lines);
		}

		private static void Describe(Transform t, int depth, List<string> lines)
		{
			lines.Add(new string(' ', depth * 2) + t.gameObject.name);
			foreach (Transform child in t)
				if (child.gameObject.activeSelf) Describe(child, depth + 1, lines);
		}
	}
}
