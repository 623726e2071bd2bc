// Stand-in only (UnityEngine is not available here): how the host delivers a person's UI input, as
// Unity's input module would: pointer events to what is clicked, submit/cancel/move to the selection.
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.StandIn
{
	public static class UIInput
	{
		/// <summary>The active object with that name (or hierarchy path), the last one created winning.</summary>
		public static GameObject Find(string nameOrPath) =>
			GameObject.AllLive().Where(g => g.activeInHierarchy && (g.name == nameOrPath || Path(g.transform).EndsWith("/" + nameOrPath))).LastOrDefault();

		private static string Path(Transform t) => t.parent == null ? "/" + t.gameObject.name : Path(t.parent) + "/" + t.gameObject.name;

		/// <summary>A left click: enter, down, up, click, exit on the handlers of the object or its parents.</summary>
		public static void Click(GameObject target)
		{
			var data = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left, position = target.transform.position, pointerEnter = target };
			ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerEnterHandler);
			data.pointerPress = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);
			ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerUpHandler);
			data.pointerClick = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerClickHandler);
			if (target) ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerExitHandler);
		}

		private static GameObject Selected => EventSystem.current?.currentSelectedGameObject;
		public static bool Submit() => Selected != null && ExecuteEvents.Execute(Selected, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
		public static bool Cancel() => Selected != null && ExecuteEvents.Execute(Selected, new BaseEventData(EventSystem.current), ExecuteEvents.cancelHandler);
		public static bool Move(MoveDirection direction) =>
			Selected != null && ExecuteEvents.Execute(Selected, new AxisEventData(EventSystem.current) { moveDir = direction }, ExecuteEvents.moveHandler);
	}
}
