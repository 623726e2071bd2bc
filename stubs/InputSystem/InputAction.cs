// Stand-in for the Unity Input System's InputAction (the package is not available here): bindings to
// device controls (with the 2D vector composite and the Tap/MultiTap interactions), and the started,
// performed and canceled callbacks, raised when the host's input changes a bound control.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine.InputSystem.Interactions;

namespace UnityEngine.InputSystem
{
	public enum InputActionType { Value, Button, PassThrough }

	public class InputAction
	{
		internal readonly List<Binding> Bindings = new List<Binding>();
		private bool _started;
		private float _pressTime;
		private object _value;
		private InputControl _control;

		public InputAction(string name = null, InputActionType type = InputActionType.Value, string binding = null, string interactions = null)
		{
			this.name = name;
			this.type = type;
			if (binding != null) AddBinding(binding, interactions);
		}

		public string name { get; }
		public InputActionType type { get; }
		public InputActionMap actionMap { get; internal set; }
		public bool enabled { get; private set; }

		public event Action<CallbackContext> started;
		public event Action<CallbackContext> performed;
		public event Action<CallbackContext> canceled;

		public InputAction AddBinding(string path, string interactions = null, string groups = null)
		{
			Bindings.Add(new Binding(path, interactions, groups, null));
			return this;
		}

		/// <summary>Only "2DVector" (parts Up, Down, Left, Right) is known.</summary>
		public CompositeSyntax AddCompositeBinding(string composite, string groups = null)
		{
			var b = new Binding(composite, null, groups, null);
			Bindings.Add(b);
			return new CompositeSyntax(this, b);
		}

		public struct CompositeSyntax
		{
			private readonly InputAction _action;
			private readonly Binding _composite;
			internal CompositeSyntax(InputAction action, Binding composite) { _action = action; _composite = composite; }
			public CompositeSyntax With(string part, string path, string groups = null)
			{
				_action.Bindings.Add(new Binding(path, null, groups ?? _composite.Groups, _composite) { Part = part });
				return this;
			}
		}

		public void Enable()
		{
			if (enabled) return;
			enabled = true;
			InputSystem.EnabledActions.Add(this);
		}

		public void Disable()
		{
			if (!enabled) return;
			enabled = false;
			InputSystem.EnabledActions.Remove(this);
			_value = null;
			if (_started) { _started = false; Raise(canceled, null); }
		}

		/// <summary>
		/// A stored value of another type gives default here. The Input System throws
		/// InvalidOperationException when the requested type does not match the control's.
		/// </summary>
		public T ReadValue<T>() where T : struct => enabled && _value is T t ? t : default;

		/// <summary>Index of the first binding in that control scheme group; -1 when there is none.</summary>
		public int GetBindingIndex(string group) => Bindings.FindIndex(b => b.InGroup(group));

		/// <summary>
		/// Gives the raw control name such as leftArrow, or for a composite its path such as
		/// 2DVector. The Input System gives a readable display name instead.
		/// </summary>
		public string GetBindingDisplayString(int bindingIndex, out string deviceLayoutName, out string controlPath)
		{
			Binding b = Bindings[bindingIndex];
			deviceLayoutName = b.Layout;
			controlPath = b.ControlName;
			return controlPath ?? b.Path;
		}

		internal void OnControlChanged(InputControl control)
		{
			string mask = actionMap?.asset?.BindingGroup;
			Binding b = Bindings.FirstOrDefault(x => x.Matches(control) && (mask == null || x.Groups == null || x.InGroup(mask)));
			if (b == null) return;
			_control = control;
			_value = b.Composite != null ? b.Composite.Vector(this) : control.Value;
			Process(b.Composite ?? b, InputSystem.IsActuated(_value));
		}

		private void Process(Binding b, bool actuated)
		{
			if (type == InputActionType.PassThrough) { Raise(performed, null); return; }
			if (b.Interactions.Length == 0)
			{
				if (actuated && !_started) { _started = true; Raise(started, null); Raise(performed, null); }
				else if (actuated && type == InputActionType.Value) Raise(performed, null);
				else if (!actuated && _started) { _started = false; Raise(canceled, null); }
				return;
			}
			// Interactions: the press starts the action; on release each interaction that completes performs it, or it is canceled.
			if (actuated && !_started) { _started = true; _pressTime = Time.realtimeSinceStartup; Raise(started, b.Interactions[0]); }
			else if (!actuated && _started)
			{
				_started = false;
				bool done = false;
				foreach (IInputInteraction i in b.Interactions)
					if (Completes(i, _pressTime, Time.realtimeSinceStartup)) { done = true; Raise(performed, i); }
				if (!done) Raise(canceled, b.Interactions[0]);
			}
		}

		private static bool Completes(IInputInteraction i, float press, float release) =>
			i is TapInteraction tap ? tap.Completes(press, release) : i is MultiTapInteraction multi && multi.Completes(press, release);

		private void Raise(Action<CallbackContext> callbacks, IInputInteraction interaction) =>
			InputSystem.InvokeSafe(callbacks, new CallbackContext(this, _control, interaction, _value));

		/// <summary>
		/// Only the action, control, interaction and value are carried here. The Input System's
		/// context also gives the phase and timing such as startTime and duration.
		/// </summary>
		public struct CallbackContext
		{
			private readonly object _value;
			internal CallbackContext(InputAction action, InputControl control, IInputInteraction interaction, object value)
			{
				this.action = action; this.control = control; this.interaction = interaction; _value = value;
			}
			public InputAction action { get; }
			public InputControl control { get; }
			public IInputInteraction interaction { get; }
			public T ReadValue<T>() where T : struct => _value is T t ? t : default;
		}

		internal sealed class Binding
		{
			public readonly string Path, Groups, Layout, ControlName;
			public readonly Binding Composite;
			public readonly IInputInteraction[] Interactions;
			public string Part;

			public Binding(string path, string interactions, string groups, Binding composite)
			{
				Path = path; Groups = groups; Composite = composite;
				int slash = path.IndexOf('/', 1);
				if (slash > 0) { Layout = path.Substring(0, slash).Trim('<', '>', '/'); ControlName = path.Substring(slash + 1); }
				Interactions = Regex.Matches(interactions ?? "", @"(\w+)(?:\(([^)]*)\))?").Select(m => Interaction(m.Groups[1].Value, m.Groups[2].Value)).ToArray();
			}

			public bool InGroup(string group) => Groups != null && Groups.Split(';').Contains(group);
			public bool Matches(InputControl c) => Layout != null && c.name == ControlName && c.device.Is(Layout) && c != c.device;

			/// <summary>The 2D vector composite: the pressed parts added up, normalised.</summary>
			public Vector2 Vector(InputAction action)
			{
				Vector2 v = Vector2.zero;
				foreach (Binding part in action.Bindings.Where(p => p.Composite == this && InputSystem.FindControl(p.Path)?.IsActuated == true))
					v += part.Part == "Up" ? Vector2.up : part.Part == "Down" ? Vector2.down : part.Part == "Left" ? Vector2.left : Vector2.right;
				return v.normalized;
			}

			/// <summary>
			/// Any name but multitap becomes a TapInteraction here, so Hold, Press or SlowTap act
			/// as Tap. The Input System has separate interactions for those names.
			/// </summary>
			private static IInputInteraction Interaction(string name, string parameters)
			{
				IInputInteraction i = name.ToLowerInvariant() == "multitap" ? new MultiTapInteraction() : (IInputInteraction)new TapInteraction();
				foreach (string p in parameters.Split(',').Where(p => p.Contains('=')))
				{
					string[] kv = p.Split('=');
					var f = i.GetType().GetField(kv[0].Trim());
					f?.SetValue(i, Convert.ChangeType(kv[1].Trim(), f.FieldType, System.Globalization.CultureInfo.InvariantCulture));
				}
				return i;
			}
		}
	}
}
