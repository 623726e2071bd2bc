// Stand-in for the Unity Input System's action maps, action assets and action properties (the package is
// not available here): the host builds them in code as the .inputactions asset would hold them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
	public sealed class InputActionMap
	{
		internal readonly List<InputAction> Actions = new List<InputAction>();
		public InputActionMap(string name) { this.name = name; }

		public string name { get; }
		public InputActionAsset asset { get; internal set; }
		/// <summary>True while any of its actions is enabled.</summary>
		public bool enabled => Actions.Any(a => a.enabled);

		public void Enable() => Actions.ForEach(a => a.Enable());
		public void Disable() => Actions.ForEach(a => a.Disable());

		public InputAction AddAction(string name, InputActionType type = InputActionType.Value, string binding = null, string interactions = null, string groups = null)
		{
			var action = new InputAction(name, type) { actionMap = this };
			if (binding != null) action.AddBinding(binding, interactions, groups);
			Actions.Add(action);
			return action;
		}
	}

	public class InputActionAsset : ScriptableObject
	{
		private readonly List<InputActionMap> _maps = new List<InputActionMap>();
		internal readonly List<(string name, string[] devices)> ControlSchemes = new List<(string, string[])>();
		/// <summary>The control scheme whose bindings alone are heard (PlayerInput sets it); null hears all.</summary>
		internal string BindingGroup;

		/// <summary>An action by "name" or "map/name"; throws when there is none.</summary>
		public InputAction this[string actionNameOrId] =>
			_maps.SelectMany(m => m.Actions).FirstOrDefault(a => a.name == actionNameOrId || a.actionMap.name + "/" + a.name == actionNameOrId)
			?? throw new KeyNotFoundException($"Cannot find action '{actionNameOrId}' in '{name}'");

		public InputActionMap FindActionMap(string nameOrId, bool throwIfNotFound = false) =>
			_maps.FirstOrDefault(m => m.name == nameOrId) ?? (throwIfNotFound ? throw new System.ArgumentException($"Cannot find action map '{nameOrId}'") : (InputActionMap)null);

		public InputActionMap AddActionMap(string name)
		{
			var map = new InputActionMap(name) { asset = this };
			_maps.Add(map);
			return map;
		}

		/// <summary>A control scheme (its binding group has the same name) and the device layouts it pairs.</summary>
		public void AddControlScheme(string name, params string[] deviceLayouts) => ControlSchemes.Add((name, deviceLayouts));

		public void Enable() => _maps.ForEach(m => m.Enable());
		public void Disable() => _maps.ForEach(m => m.Disable());
	}

	public struct InputActionProperty
	{
		public InputActionProperty(InputAction action) { this.action = action; }
		public InputAction action { get; }
	}
}
