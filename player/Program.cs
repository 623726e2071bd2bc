// The start: the host part that Unity's player would be. It registers a builder for each scene the
// game loads, loads the first one, runs the frame loop and hands typed lines to the game as input.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;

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
			Console.WriteLine("SELVILIN player. Commands: frames <n>, screen, click <object>, select <object>, type <text>, submit, cancel, move <left|right|up|down>, quit");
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
				case "click":
				case "select":
				{
					GameObject target = UIInput.Find(arg);
					if (target == null) { Console.WriteLine("Nothing active is called " + arg); break; }
					if (parts[0] == "click") UIInput.Click(target);
					else EventSystem.current?.SetSelectedGameObject(target);
					Engine.Step();
					break;
				}
				case "type":
				{
					TMP_InputField field = EventSystem.current?.currentSelectedGameObject?.GetComponent<TMP_InputField>();
					if (field == null) { Console.WriteLine("No input field is selected"); break; }
					field.text = arg;
					Engine.Step();
					break;
				}
				case "submit": UIInput.Submit(); Engine.Step(); break;
				case "cancel": UIInput.Cancel(); Engine.Step(); break;
				case "move":
					if (Enum.TryParse(arg, true, out MoveDirection dir)) { UIInput.Move(dir); Engine.Step(); }
					else Console.WriteLine("move left, right, up or down");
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

		/// <summary>What a person would see: the active scene's active objects, with their texts and controls.</summary>
		public static string Screen()
		{
			var lines = new List<string> { "[scene " + SceneManager.GetActiveScene().name + "]" };
			foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects().Where(g => g.activeInHierarchy))
				Describe(root.transform, 0, lines);
			return string.Join(Environment.NewLine, lines);
		}

		private static void Describe(Transform t, int depth, List<string> lines)
		{
			lines.Add(new string(' ', depth * 2) + t.gameObject.name + Shows(t.gameObject));
			foreach (Transform child in t)
				if (child.gameObject.activeSelf) Describe(child, depth + 1, lines);
		}

		private static string Shows(GameObject go)
		{
			string s = "";
			if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject == go) s += " <selected>";
			foreach (Component c in go.GetComponents<Component>())
				switch (c)
				{
					case TMP_Text text when text.enabled: s += " \"" + text.GetParsedText() + "\""; break;
					case TMP_InputField field: s += " [input \"" + field.text + "\"]"; break;
					case TMP_Dropdown drop: s += " [dropdown " + string.Join("|", drop.options.Select(o => o.text)) + " = " + drop.value + "]"; break;
					case Slider slider: s += " [slider " + slider.value + "]"; break;
					case Toggle toggle: s += " [toggle " + (toggle.isOn ? "on" : "off") + "]"; break;
					case Selectable sel: s += sel.IsInteractable() ? " [" + (sel is Button ? "button" : "selectable") + "]" : " [disabled]"; break;
				}
			return s;
		}
	}
}
