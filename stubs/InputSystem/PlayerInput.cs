// Stand-in for the Unity Input System's PlayerInput (the package is not available here): it enables its
// actions, follows the control scheme of the device last used (unless told not to switch) and raises
// onControlsChanged when the scheme changes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
	public class PlayerInput : MonoBehaviour
	{
		internal static readonly List<PlayerInput> All = new List<PlayerInput>();

		[SerializeField] private InputActionAsset m_Actions;
		[SerializeField] private string m_DefaultControlScheme;
		[SerializeField] private string m_DefaultActionMap;
		private string _scheme;

		public InputActionAsset actions => m_Actions;
		public int playerIndex => All.IndexOf(this);
		/// <summary>The default scheme (or the asset's first) until a device of another scheme is used.</summary>
		public string currentControlScheme => _scheme ?? m_DefaultControlScheme ?? m_Actions?.ControlSchemes.Select(s => s.name).FirstOrDefault();
		public bool neverAutoSwitchControlSchemes { get; set; }
		public event Action<PlayerInput> onControlsChanged;

		public static PlayerInput GetPlayerByIndex(int playerIndex) => playerIndex >= 0 && playerIndex < All.Count ? All[playerIndex] : null;

		/// <summary>The default action map is enabled; without one, every map is.</summary>
		private void OnEnable()
		{
			All.Add(this);
			if (m_Actions == null) return;
			m_Actions.BindingGroup = currentControlScheme;
			if (string.IsNullOrEmpty(m_DefaultActionMap)) m_Actions.Enable();
			else m_Actions.FindActionMap(m_DefaultActionMap, true).Enable();
		}

		private void OnDisable()
		{
			All.Remove(this);
			m_Actions?.Disable();
		}

		internal void SwitchSchemeFor(InputDevice device)
		{
			if (neverAutoSwitchControlSchemes || m_Actions == null || SchemeHas(currentControlScheme, device)) return;
			string scheme = m_Actions.ControlSchemes.FirstOrDefault(s => s.devices.Any(device.Is)).name;
			if (scheme == null) return;
			_scheme = m_Actions.BindingGroup = scheme;
			InputSystem.InvokeSafe(onControlsChanged, this);
		}

		private bool SchemeHas(string scheme, InputDevice device) => m_Actions.ControlSchemes.Any(s => s.name == scheme && s.devices.Any(device.Is));
	}
}
