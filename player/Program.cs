// The start: the host part that Unity's player would be. It registers a builder for each scene the
// game loads, loads the first one, runs the frame loop and hands typed lines to the game as input.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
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
		/// <summary>Where the answers to the commands go.</summary>
		public static System.IO.TextWriter Out = Console.Out;

		public static int Main(string[] args)
		{
			Start();
			Console.WriteLine("SELVILIN player. Commands: frames <n>, screen, click <object>, select <object>, type <text>, submit, cancel, move <left|right|up|down>, key <name>, point <object>, choose <n>, quit");
			string line;
			while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
			{
				if (!Run(line.Trim())) break;
			}
			return 0;
		}

		/// <summary>A fresh engine with the scenes of the build registered and the first one loaded.</summary>
		public static void Start()
		{
			Engine.Reset();
			Scenes.RegisterAll();
			SceneManager.LoadScene(0);
			Engine.Step();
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
					Out.WriteLine(Screen());
					break;
				case "click":
				case "select":
				{
					GameObject target = UIInput.Find(arg);
					if (target == null) { Out.WriteLine("Nothing active is called " + arg); break; }
					if (parts[0] == "click") UIInput.Click(target);
					else EventSystem.current?.SetSelectedGameObject(target);
					Engine.Step();
					break;
				}
				case "type":
				{
					TMP_InputField field = EventSystem.current?.currentSelectedGameObject?.GetComponent<TMP_InputField>();
					if (field == null) { Out.WriteLine("No input field is selected"); break; }
					field.text = arg;
					Engine.Step();
					break;
				}
				case "submit": UIInput.Submit(); Engine.Step(); break;
				case "cancel": UIInput.Cancel(); Engine.Step(); break;
				case "move":
					if (Enum.TryParse(arg, true, out MoveDirection dir)) { UIInput.Move(dir); Engine.Step(); }
					else Out.WriteLine("move left, right, up or down");
					break;
				case "key":
					Key(arg);
					break;
				case "point":
				{
					// The mouse moves over a world object, to where the game camera shows it.
					GameObject target = UIInput.Find(arg) ?? UIInput.Find(arg + "(Clone)");
					Collider collider = target != null ? target.GetComponent<Collider>() : null;
					if (collider == null || Camera.main == null) { Out.WriteLine("Nothing in the world is called " + arg); break; }
					DeviceInput.MovePointer(Camera.main.WorldToScreenPoint(collider.bounds.center));
					Engine.Step();
					break;
				}
				case "choose":
				{
					ChoiceBtn[] choices = Choices();
					if (!int.TryParse(arg, out int c) || c < 1 || c > choices.Length)
						Out.WriteLine(choices.Length == 0 ? "No choice is shown" : "Choose a number from 1 to " + choices.Length);
					else { UIInput.Click(choices[c - 1].gameObject); Engine.Step(); }
					break;
				}
				case "quit":
					Application.Quit();
					return false;
				default:
					Out.WriteLine("Unknown command: " + parts[0]);
					break;
			}
			return !Engine.QuitRequested;
		}

		private static readonly Regex KeyName = new Regex(@"^([a-z0-9]|f([1-9]|1[0-2])|space|enter|escape|tab|backspace|delete|home|end|(up|down|left|right)Arrow|(left|right)(Shift|Ctrl|Alt)|page(Up|Down)|numpadEnter)$");

		/// <summary>A keyboard key (or a control path such as "&lt;Gamepad&gt;/buttonSouth") pressed for one frame, then released.</summary>
		private static void Key(string name)
		{
			string path = name.Contains('/') ? name : "<Keyboard>/" + name;
			if (!name.Contains('/') && !KeyName.IsMatch(name)) { Out.WriteLine("No key is called " + name + " (e.g. space, enter, escape, a, leftArrow)"); return; }
			try { DeviceInput.Press(path); }
			catch (ArgumentException e) { Out.WriteLine(e.Message); return; }
			Engine.Step();
			DeviceInput.Release(path);
			Engine.Step();
		}

		/// <summary>The story choices shown, in their order on screen.</summary>
		private static ChoiceBtn[] Choices() => All<ChoiceBtn>().Where(b => b.isActiveAndEnabled).ToArray();

		/// <summary>The components of the type on the active objects of the loaded scenes.</summary>
		private static IEnumerable<T> All<T>() where T : Component => Enumerable.Range(0, SceneManager.sceneCount).SelectMany(i => SceneManager.GetSceneAt(i).GetRootGameObjects())
			.SelectMany(g => g.GetComponentsInChildren<T>());

		/// <summary>What a person would see: the texts and controls of the active objects of each loaded scene.</summary>
		public static string Screen()
		{
			var lines = new List<string>();
			for (int i = 0; i < SceneManager.sceneCount; i++)
			{
				Scene scene = SceneManager.GetSceneAt(i);
				lines.Add("[scene " + scene.name + "]");
				foreach (GameObject root in scene.GetRootGameObjects().Where(g => g.activeSelf))
					Describe(root.transform, 1, lines);
			}
			string[] lit = All<Light>().Where(l => l.isActiveAndEnabled && l.intensity > 0).Select(l => l.name).ToArray();
			if (lit.Length > 0) lines.Add("[lights on " + string.Join(", ", lit) + "]");
			string[] playing = FMOD.StandIn.Device.Events.Where(e => e.State == FMOD.Studio.PLAYBACK_STATE.PLAYING).Select(e => e.ProgrammerSound == null ? e.Path : e.Path + " " + e.ProgrammerSound).Distinct().ToArray();
			if (playing.Length > 0) lines.Add("[playing " + string.Join(", ", playing) + "]");
			GameObject looked = GameObject.Find("InputManager")?.GetComponent<SELVILIN.GGJ.InputManager>()?.ObjectLooked;
			if (looked != null) lines.Add("[looking at " + looked.name + "]");
			return string.Join(Environment.NewLine, lines);
		}

		/// <summary>Adds the object's line if it or an active child shows something; false if nothing is shown.</summary>
		private static bool Describe(Transform t, int depth, List<string> lines)
		{
			int at = lines.Count;
			string shows = Shows(t.gameObject);
			bool any = shows != "";
			foreach (Transform child in t)
				if (child.gameObject.activeSelf) any |= Describe(child, depth + 1, lines);
			if (any) lines.Insert(at, new string(' ', depth * 2) + t.gameObject.name + shows);
			return any;
		}

		private static string Shows(GameObject go)
		{
			string s = "";
			if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject == go) s += " <selected>";
			foreach (Component c in go.GetComponents<Component>())
				switch (c)
				{
					case TMP_Text text when text.enabled && text.GetParsedText() != "": s += " \"" + text.GetParsedText() + "\""; break;
					case TMP_InputField field: s += " [input \"" + field.text + "\"]"; break;
					case TMP_Dropdown drop: s += " [dropdown " + string.Join("|", drop.options.Select(o => o.text)) + " = " + drop.value + "]"; break;
					case Slider slider: s += " [slider " + slider.value + "]"; break;
					case Toggle toggle: s += " [toggle " + (toggle.isOn ? "on" : "off") + "]"; break;
					case Image image when image.sprite != null && image.sprite.name != "": s += " [image " + image.sprite.name + "]"; break;
					case Selectable sel: s += sel.IsInteractable() ? " [" + (sel is Button ? "button" : "selectable") + "]" : " [disabled]"; break;
				}
			return s;
		}
	}
}
