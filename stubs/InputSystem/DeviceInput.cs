// Stand-in only (the Unity Input System is not available here): how the host (the player, a test)
// delivers a person's device input: a key or button pressed and released, a pointer or stick moved.
using System;

namespace UnityEngine.StandIn
{
	public static class DeviceInput
	{
		/// <summary>Presses a button or key by path: "&lt;Keyboard&gt;/space", "&lt;Mouse&gt;/leftButton", "&lt;Gamepad&gt;/buttonSouth".</summary>
		public static void Press(string path) => Set(path, 1f);
		public static void Release(string path) => Set(path, 0f);
		public static void PressAndRelease(string path) { Press(path); Release(path); }

		/// <summary>Moves the mouse to a screen point (pixels).</summary>
		public static void MovePointer(Vector2 screenPoint) => Set("<Mouse>/position", screenPoint);

		/// <summary>Sets a vector control, e.g. "&lt;Gamepad&gt;/leftStick".</summary>
		public static void Set(string path, Vector2 value) => Set(path, (object)value);

		private static void Set(string path, object value) =>
			InputSystem.InputSystem.Change(InputSystem.InputSystem.FindControl(path) ?? throw new ArgumentException("No such control: " + path), value);
	}
}
