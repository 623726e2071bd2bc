// Stand-in for Unity UI's ScrollRect (UnityEngine is not available here): the normalized scroll
// position is worked out from the content's and the viewport's rects, and setting it moves the content.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour, IScrollHandler
	{
		[Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
		private RectTransform _viewport;

		public RectTransform content { get; set; }
		public RectTransform viewport { get => _viewport; set => _viewport = value; }
		private RectTransform ViewRect => _viewport != null ? _viewport : transform as RectTransform;
		public bool horizontal { get; set; } = true;
		public bool vertical { get; set; } = true;
		public Vector2 velocity { get; set; }
		public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();


		private Bounds ContentBounds()
		{
			if (content == null) return new Bounds();
			return RectTransformUtility.CalculateRelativeRectTransformBounds(ViewRect, content);
		}

		private float Get(int axis)
		{
			Rect view = ViewRect.rect;
			Bounds c = ContentBounds();
			float hidden = c.size[axis] - view.size[axis];
			if (hidden <= 0f) return c.min[axis] > view.min[axis] ? 1f : 0f;
			return (view.min[axis] - c.min[axis]) / hidden;
		}

		private void Set(float value, int axis)
		{
			if (content == null) return;
			Rect view = ViewRect.rect;
			Bounds c = ContentBounds();
			float hidden = c.size[axis] - view.size[axis];
			float offset = (view.min[axis] - value * hidden) - c.min[axis];
			Vector3 lp = content.localPosition;
			lp[axis] += offset;
			if (Mathf.Abs(offset) > 0.001f)
			{
				content.localPosition = lp;
				onValueChanged.Invoke(normalizedPosition);
			}
		}

		public float horizontalNormalizedPosition { get => Get(0); set => Set(value, 0); }
		public float verticalNormalizedPosition { get => Get(1); set => Set(value, 1); }
		public Vector2 normalizedPosition
		{
			get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
			set { Set(value.x, 0); Set(value.y, 1); }
		}

		/// <summary>
		/// The scroll delta moves the content directly, with no scroll sensitivity and no clamping
		/// by movement type as Unity applies.
		/// </summary>
		public virtual void OnScroll(PointerEventData data)
		{
			if (!IsActive() || content == null) return;
			Vector2 delta = data.scrollDelta;
			delta.y *= -1f;
			Vector3 lp = content.localPosition;
			if (horizontal) lp.x -= delta.x;
			if (vertical) lp.y -= delta.y;
			content.localPosition = lp;
			onValueChanged.Invoke(normalizedPosition);
		}
	}
}
