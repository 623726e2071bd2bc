// Stand-in for Unity UI's layout components and RectTransformUtility (UnityEngine is not available
// here): layout settings are held as values; the utility does the real rect maths.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ContentSizeFitter : UIBehaviour
	{
		public enum FitMode { Unconstrained, MinSize, PreferredSize }
		public FitMode horizontalFit { get; set; }
	}

	public class VerticalLayoutGroup : UIBehaviour
	{
		public float spacing { get; set; }
	}

	public class Outline : UIBehaviour
	{
		public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
	}

	[RequireComponent(typeof(Canvas))]
	public class GraphicRaycaster : UIBehaviour
	{
		/// <summary>Adds each active raycast-target graphic of this canvas whose rect holds the pointer's screen position.</summary>
		public void Raycast(PointerEventData eventData, System.Collections.Generic.List<RaycastResult> resultAppendList)
		{
			Canvas canvas = GetComponent<Canvas>();
			Camera cam = canvas != null && canvas.renderMode != RenderMode.ScreenSpaceOverlay ? canvas.worldCamera : null;
			foreach (Graphic g in GetComponentsInChildren<Graphic>(false))
				if (g.raycastTarget && g.isActiveAndEnabled && RectTransformUtility.RectangleContainsScreenPoint(g.rectTransform, eventData.position, cam))
					resultAppendList.Add(new RaycastResult { gameObject = g.gameObject, screenPosition = eventData.position });
		}
	}

	public static class LayoutRebuilder
	{
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
	}
}

namespace UnityEngine
{
	public static class RectTransformUtility
	{
		/// <summary>The bounds of the child's rect and of all rects under it, in the root's local space.</summary>
		public static Bounds CalculateRelativeRectTransformBounds(Transform root, Transform child)
		{
			RectTransform[] rects = child.GetComponentsInChildren<RectTransform>(false);
			if (rects.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
			Matrix4x4 toRoot = root.worldToLocalMatrix;
			var corners = new Vector3[4];
			Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
			foreach (RectTransform r in rects)
			{
				r.GetWorldCorners(corners);
				foreach (Vector3 c in corners)
				{
					Vector3 p = toRoot.MultiplyPoint3x4(c);
					min = Vector3.Min(p, min);
					max = Vector3.Max(p, max);
				}
			}
			var b = new Bounds(min, Vector3.zero);
			b.Encapsulate(max);
			return b;
		}
		public static Bounds CalculateRelativeRectTransformBounds(Transform trans) => CalculateRelativeRectTransformBounds(trans, trans);

		/// <summary>A screen-space overlay canvas maps screen pixels to world units one to one; with a camera, the point is projected.</summary>
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			Vector3 world = cam == null ? new Vector3(screenPoint.x, screenPoint.y, rect.position.z) : cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, Vector3.Distance(cam.transform.position, rect.position)));
			Vector3 local = rect.InverseTransformPoint(world);
			localPoint = new Vector2(local.x, local.y);
			return true;
		}

		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) => RectangleContainsScreenPoint(rect, screenPoint, null);
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam) =>
			ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out Vector2 local) && rect.rect.Contains(local);

		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);
	}
}
