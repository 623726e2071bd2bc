// Stand-in for the Unity Input System's static entry (the package is not available here): the devices,
// onAnyButtonPress, onDeviceChange, and the routing of a control change (delivered by the host through
// UnityEngine.StandIn.DeviceInput) to PlayerInput's scheme switching and to the enabled actions.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
	public enum InputDeviceChange { Added, Removed, Disconnected, Reconnected }

	public static class InputSystem
	{
		internal static readonly List<InputAction> EnabledActions = new List<InputAction>();
		private static readonly List<IObserver<InputControl>> AnyButtonObservers = new List<IObserver<InputControl>>();

		static InputSystem() => ResetState();

		public static event Action<InputDevice, InputDeviceChange> onDeviceChange;

		/// <summary>Each press of any button or key, on any device.</summary>
		public static IObservable<InputControl> onAnyButtonPress { get; } = new AnyButton();

		/// <summary>Fresh devices (a keyboard, a mouse, a gamepad and a touchscreen), no enabled action, no listener; the cursor shown and free.</summary>
		internal static void ResetState()
		{
			EnabledActions.Clear();
			AnyButtonObservers.Clear();
			PlayerInput.All.Clear();
			onDeviceChange = null;
			Keyboard.current = new Keyboard();
			Mouse.current = new Mouse();
			Gamepad.current = new Gamepad();
			Touchscreen.current = new Touchscreen();
			Cursor.visible = true;
			Cursor.lockState = CursorLockMode.None;
		}

		/// <summary>Each callback runs on its own; an exception is logged, as Unity does.</summary>
		internal static void InvokeSafe<T>(Action<T> callbacks, T arg)
		{
			if (callbacks == null) return;
			foreach (Action<T> c in callbacks.GetInvocationList())
			{
				try { c(arg); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}

		internal static bool IsActuated(object value) => value is Vector2 v ? v != Vector2.zero : value is float f && f != 0f;

		/// <summary>A control by path: "&lt;Keyboard&gt;/space", "&lt;Mouse&gt;/position", "&lt;Gamepad&gt;/buttonSouth".</summary>
		internal static InputControl FindControl(string path)
		{
			int slash = path.IndexOf('/', 1);
			if (slash < 0) return null;
			string layout = path.Substring(0, slash).Trim('<', '>', '/');
			InputDevice device = new InputDevice[] { Keyboard.current, Mouse.current, Gamepad.current, Touchscreen.current }.FirstOrDefault(d => d.Is(layout));
			return device?.Control(path.Substring(slash + 1));
		}

		/// <summary>A person's input: the control takes the value; a new press reaches onAnyButtonPress, then PlayerInput and the bound actions.</summary>
		internal static void Change(InputControl control, object value)
		{
			bool pressed = !control.IsActuated && IsActuated(value) && control is Controls.ButtonControl;
			control.Value = value;
			control.ChangeFrame = StandIn.Engine.InFrame ? Time.frameCount : Time.frameCount + 1;
			if (pressed)
				foreach (IObserver<InputControl> o in AnyButtonObservers.ToArray()) o.OnNext(control);
			foreach (PlayerInput p in PlayerInput.All.ToArray()) p.SwitchSchemeFor(control.device);
			foreach (InputAction a in EnabledActions.ToArray()) a.OnControlChanged(control);
		}

		private sealed class AnyButton : IObservable<InputControl>
		{
			public IDisposable Subscribe(IObserver<InputControl> observer)
			{
				AnyButtonObservers.Add(observer);
				return new Utilities.Observable.Subscription(() => AnyButtonObservers.Remove(observer));
			}
		}
	}
}

namespace UnityEngine.InputSystem.Utilities
{
	public static class Observable
	{
		public static IDisposable Call<TValue>(this IObservable<TValue> source, Action<TValue> action) => source.Subscribe(new Observer<TValue>(action));

		/// <summary>Calls the action for the first value only.</summary>
		public static IDisposable CallOnce<TValue>(this IObservable<TValue> source, Action<TValue> action)
		{
			IDisposable subscription = null;
			subscription = source.Call<TValue>(v => { subscription?.Dispose(); action(v); });
			return subscription;
		}

		private sealed class Observer<TValue> : IObserver<TValue>
		{
			private readonly Action<TValue> _action;
			public Observer(Action<TValue> action) { _action = action; }
			public void OnNext(TValue value) => _action(value);
			public void OnError(Exception error) => Debug.LogException(error);
			public void OnCompleted() { }
		}

		internal sealed class Subscription : IDisposable
		{
			private Action _dispose;
			public Subscription(Action dispose) { _dispose = dispose; }
			public void Dispose() { _dispose?.Invoke(); _dispose = null; }
		}
	}
}

namespace UnityEngine.InputSystem.Users
{
	public struct InputUser
	{
		public static int listenForUnpairedDeviceActivity { get; set; }
	}
}

namespace UnityEngine.InputSystem.LowLevel
{
	/// <summary>Gives the namespace that the project's using lines name; nothing in it is called.</summary>
	public static class InputState { }
}

namespace UnityEngine.InputSystem.UI
{
	public class InputSystemUIInputModule : EventSystems.UIBehaviour
	{
		public bool deselectOnBackgroundClick { get; set; } = true;
	}
}
