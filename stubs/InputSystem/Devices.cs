// Stand-in for the Unity Input System's devices and controls (the package is not available here): each
// control holds its value (a float for buttons and keys, a Vector2 for positions and sticks); the host
// changes it through UnityEngine.StandIn.DeviceInput, as a person's input.
using System.Collections.Generic;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
	public class InputControl
	{
		private readonly InputDevice _device;
		internal InputControl(string name, InputDevice device) { this.name = name; _device = device; }

		public string name { get; }
		public InputDevice device => _device ?? (InputDevice)this;

		internal object Value;
		internal int ChangeFrame = -1;
		internal bool IsActuated => InputSystem.IsActuated(Value);
	}

	/// <summary>A connected device; its controls are made on first use, under their Input System names.</summary>
	public abstract class InputDevice : InputControl
	{
		private readonly Dictionary<string, InputControl> _controls = new Dictionary<string, InputControl>();
		private static readonly HashSet<string> Vector2Names = new HashSet<string> { "position", "delta", "scroll", "leftStick", "rightStick", "dpad" };

		protected InputDevice(string layout) : base(layout, null) { }

		public bool enabled => true;

		internal virtual bool Is(string layout) => layout == name;

		internal InputControl Control(string controlName)
		{
			if (!_controls.TryGetValue(controlName, out InputControl c))
				_controls[controlName] = c = Vector2Names.Contains(controlName) ? new Vector2Control(controlName, this)
					: this is Keyboard ? new KeyControl(controlName, this) : new ButtonControl(controlName, this);
			return c;
		}
	}

	public class Keyboard : InputDevice
	{
		internal Keyboard() : base("Keyboard") { }
		public static Keyboard current { get; internal set; }
		public KeyControl leftArrowKey => (KeyControl)Control("leftArrow");
		public KeyControl rightArrowKey => (KeyControl)Control("rightArrow");
		public KeyControl kKey => (KeyControl)Control("k");
	}

	public class Mouse : InputDevice
	{
		internal Mouse() : base("Mouse") { }
		public static Mouse current { get; internal set; }
		internal override bool Is(string layout) => layout == "Mouse" || layout == "Pointer";
		public Vector2Control position => (Vector2Control)Control("position");
		public ButtonControl leftButton => (ButtonControl)Control("leftButton");
	}

	public class Gamepad : InputDevice
	{
		internal Gamepad() : base("Gamepad") { }
		public static Gamepad current { get; internal set; }
	}

	public class Touchscreen : InputDevice
	{
		internal Touchscreen() : base("Touchscreen") { }
		public static Touchscreen current { get; internal set; }
		internal override bool Is(string layout) => layout == "Touchscreen" || layout == "Pointer";
	}
}

namespace UnityEngine.InputSystem.Controls
{
	public class ButtonControl : InputControl
	{
		internal ButtonControl(string name, InputDevice device) : base(name, device) { Value = 0f; }
		/// <summary>Pressed in this frame (a press the host delivered between frames counts for the next one).</summary>
		public bool wasPressedThisFrame => IsActuated && ChangeFrame == Time.frameCount;
	}

	public class KeyControl : ButtonControl
	{
		internal KeyControl(string name, InputDevice device) : base(name, device) { }
	}

	public class Vector2Control : InputControl
	{
		internal Vector2Control(string name, InputDevice device) : base(name, device) { Value = Vector2.zero; }
		public Vector2 ReadValue() => (Vector2)Value;
		public Vector2 value => ReadValue();
	}
}
