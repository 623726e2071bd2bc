// Stand-in for Unity's RectTransform (UnityEngine is not available here): anchors, pivot, size and
// the rect worked out from the parent's rect as Unity's layout does, without any drawing.
using System;

namespace UnityEngine
{
	public class RectTransform : Transform
	{
		public enum Axis { Horizontal, Vertical }

		private Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
		private Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
		private Vector2 _pivot = new Vector2(0.5f, 0.5f);
		private Vector2 _sizeDelta = new Vector2(100f, 100f);


		internal override void CopyValuesFrom(Transform src)
		{
			base.CopyValuesFrom(src);
			if (src is RectTransform r) { _anchorMin = r._anchorMin; _anchorMax = r._anchorMax; _pivot = r._pivot; _sizeDelta = r._sizeDelta; }
		}

		private Rect ParentRect => parent is RectTransform p ? p.rect : new Rect(0f, 0f, 0f, 0f);
		private Vector2 AnchorReference
		{
			get
			{
				Rect pr = ParentRect;
				return pr.min + Vector2.Scale(pr.size, new Vector2(Mathf.Lerp(_anchorMin.x, _anchorMax.x, _pivot.x), Mathf.Lerp(_anchorMin.y, _anchorMax.y, _pivot.y)));
			}
		}

		public Vector2 anchorMin { get => _anchorMin; set => KeepPosition(() => _anchorMin = value); }
		public Vector2 anchorMax { get => _anchorMax; set => KeepPosition(() => _anchorMax = value); }
		/// <summary>
		/// Here, setting pivot shifts anchoredPosition by the pivot change times the rect size, so
		/// the rect stays where it was; Unity's pivot setter keeps anchoredPosition, so there the
		/// rect moves instead. Example: a rect 100 wide whose pivot x goes from 0.5 to 1 gets 50
		/// added to anchoredPosition x.
		/// </summary>
		public Vector2 pivot { get => _pivot; set { Vector2 sz = rect.size; Vector2 d = Vector2.Scale(value - _pivot, sz); _pivot = value; anchoredPosition += d; } }
		public Vector2 sizeDelta { get => _sizeDelta; set => _sizeDelta = value; }

		// Changing anchors keeps anchoredPosition in Unity, so the local position follows the new reference.
		private void KeepPosition(Action change) { Vector2 ap = anchoredPosition; change(); anchoredPosition = ap; }

		public Vector2 anchoredPosition
		{
			get { Vector3 lp = localPosition; return new Vector2(lp.x, lp.y) - AnchorReference; }
			set { Vector2 r = AnchorReference + value; localPosition = new Vector3(r.x, r.y, localPosition.z); }
		}
		public Vector3 anchoredPosition3D
		{
			get { Vector2 a = anchoredPosition; return new Vector3(a.x, a.y, localPosition.z); }
			set { anchoredPosition = new Vector2(value.x, value.y); Vector3 lp = localPosition; localPosition = new Vector3(lp.x, lp.y, value.z); }
		}

		public Rect rect
		{
			get
			{
				Vector2 size = Vector2.Scale(ParentRect.size, _anchorMax - _anchorMin) + _sizeDelta;
				return new Rect(-Vector2.Scale(_pivot, size), size);
			}
		}

		public Vector2 offsetMin
		{
			get => anchoredPosition - Vector2.Scale(_sizeDelta, _pivot);
			set
			{
				Vector2 max = offsetMax;
				_sizeDelta = max - value;
				anchoredPosition = value + Vector2.Scale(_sizeDelta, _pivot);
			}
		}
		public Vector2 offsetMax
		{
			get => anchoredPosition + Vector2.Scale(_sizeDelta, Vector2.one - _pivot);
			set
			{
				Vector2 min = offsetMin;
				_sizeDelta = value - min;
				anchoredPosition = min + Vector2.Scale(_sizeDelta, _pivot);
			}
		}

		public void GetLocalCorners(Vector3[] corners)
		{
			Rect r = rect;
			corners[0] = new Vector3(r.xMin, r.yMin); corners[1] = new Vector3(r.xMin, r.yMax);
			corners[2] = new Vector3(r.xMax, r.yMax); corners[3] = new Vector3(r.xMax, r.yMin);
		}
		public void GetWorldCorners(Vector3[] corners)
		{
			GetLocalCorners(corners);
			Matrix4x4 m = localToWorldMatrix;
			for (int i = 0; i < 4; i++) corners[i] = m.MultiplyPoint3x4(corners[i]);
		}

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			int i = (int)axis;
			Vector2 sd = _sizeDelta;
			sd[i] = size - ParentRect.size[i] * (_anchorMax[i] - _anchorMin[i]);
			sizeDelta = sd;
		}

	}
}
