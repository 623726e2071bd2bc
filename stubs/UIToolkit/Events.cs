// Stand-in for UI Toolkit's events (UnityEngine.UIElements; UnityEngine is not available here): the event
// carries its target and is handed to the callbacks registered for its type.
namespace UnityEngine.UIElements
{
	public delegate void EventCallback<in TEventType>(TEventType evt);

	public abstract class EventBase
	{
		public IEventHandler target { get; set; }
	}

	public abstract class EventBase<T> : EventBase where T : EventBase<T>, new()
	{
		public static T GetPooled() => new T();
	}

	public class GeometryChangedEvent : EventBase<GeometryChangedEvent> { }

	public class MouseEnterEvent : EventBase<MouseEnterEvent> { }
	public class MouseLeaveEvent : EventBase<MouseLeaveEvent> { }
	public class DetachFromPanelEvent : EventBase<DetachFromPanelEvent> { }
}
