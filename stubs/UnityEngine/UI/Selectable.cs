// Stand-in for Unity UI's Selectable and navigation (UnityEngine is not available here): interactable
// state, selection through the EventSystem, and explicit or automatic navigation between selectables.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public struct Navigation
	{
		[System.Flags] public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
		public Mode mode { get; set; }
		public Selectable selectOnUp { get; set; }
		public Selectable selectOnDown { get; set; }
		public Selectable selectOnLeft { get; set; }
		public Selectable selectOnRight { get; set; }
		public static Navigation defaultNavigation => new Navigation { mode = Mode.Automatic };
	}

	public struct ColorBlock
	{
		public Color normalColor { get; set; }
		public Color highlightedColor { get; set; }
		public Color disabledColor { get; set; }
		public static ColorBlock defaultColorBlock => new ColorBlock { normalColor = Color.white, highlightedColor = new Color(0.96f, 0.96f, 0.96f), disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f) };
	}

	public struct SpriteState
	{
		public Sprite highlightedSprite { get; set; }
		public Sprite pressedSprite { get; set; }
		public Sprite selectedSprite { get; set; }
		public Sprite disabledSprite { get; set; }
	}

	public class Selectable : UIBehaviour, IMoveHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
	{
		public enum Transition { None, ColorTint, SpriteSwap, Animation }
		private static readonly List<Selectable> _all = new List<Selectable>();
		private bool _interactable = true;

		public static Selectable[] allSelectablesArray => _all.Where(s => s).ToArray();

		public Navigation navigation { get; set; } = Navigation.defaultNavigation;
		/// <summary>
		/// Transition, colors and spriteState are only held; no tint or sprite swap is applied on
		/// highlight, press or disable, unlike Unity.
		/// </summary>
		public Transition transition { get; set; } = Transition.ColorTint;
		public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
		public SpriteState spriteState { get; set; }
		public Graphic targetGraphic { get; set; }
		public Image image { get => targetGraphic as Image; set => targetGraphic = value; }
		public bool interactable { get => _interactable; set => _interactable = value; }
		protected bool IsHighlighted { get; private set; }
		protected bool IsPressed { get; private set; }

		protected override void Awake() { if (targetGraphic == null) targetGraphic = GetComponent<Graphic>(); }
		protected override void OnEnable() { if (!_all.Contains(this)) _all.Add(this); }
		protected override void OnDisable() { _all.Remove(this); IsHighlighted = IsPressed = false; }

		/// <summary>Also false while a parent CanvasGroup blocks interaction, as in Unity.</summary>
		public virtual bool IsInteractable()
		{
			if (!_interactable) return false;
			foreach (CanvasGroup g in GetComponentsInParent<CanvasGroup>())
			{
				if (!g.enabled) continue;
				if (!g.interactable) return false;
				if (g.ignoreParentGroups) break;
			}
			return true;
		}

		public virtual void Select()
		{
			EventSystem es = EventSystem.current;
			if (es == null || es.alreadySelecting) return;
			es.SetSelectedGameObject(gameObject);
		}

		public virtual void OnMove(AxisEventData eventData)
		{
			Selectable next = eventData.moveDir switch
			{
				MoveDirection.Left => FindSelectableOnLeft(),
				MoveDirection.Right => FindSelectableOnRight(),
				MoveDirection.Up => FindSelectableOnUp(),
				MoveDirection.Down => FindSelectableOnDown(),
				_ => null
			};
			if (next != null && next.IsActive()) { eventData.Use(); next.Select(); }
		}

		public virtual Selectable FindSelectableOnLeft() => Find(navigation.selectOnLeft, Vector3.left, Navigation.Mode.Horizontal);
		public virtual Selectable FindSelectableOnRight() => Find(navigation.selectOnRight, Vector3.right, Navigation.Mode.Horizontal);
		public virtual Selectable FindSelectableOnUp() => Find(navigation.selectOnUp, Vector3.up, Navigation.Mode.Vertical);
		public virtual Selectable FindSelectableOnDown() => Find(navigation.selectOnDown, Vector3.down, Navigation.Mode.Vertical);

		private Selectable Find(Selectable explicitTarget, Vector3 dir, Navigation.Mode axis)
		{
			if (navigation.mode == Navigation.Mode.Explicit) return explicitTarget;
			return (navigation.mode & axis) != 0 ? FindSelectable(dir) : null;
		}

		/// <summary>The nearest active, interactable selectable in that direction, as Unity's automatic navigation picks it.</summary>
		public Selectable FindSelectable(Vector3 dir)
		{
			dir = dir.normalized;
			// Distances are measured between transform positions, while Unity starts from the
			// point on this selectable's rect edge in that direction and uses each candidate's
			// rect centre.
			Vector3 from = transform.position;
			Selectable best = null;
			float bestScore = float.NegativeInfinity;
			foreach (Selectable s in allSelectablesArray)
			{
				if (s == this || !s.IsInteractable() || s.navigation.mode == Navigation.Mode.None) continue;
				Vector3 v = s.transform.position - from;
				float dot = Vector3.Dot(dir, v);
				if (dot <= 0f) continue;
				float score = dot / v.sqrMagnitude;
				if (score > bestScore) { bestScore = score; best = s; }
			}
			return best;
		}

		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			if (IsInteractable() && navigation.mode != Navigation.Mode.None && EventSystem.current != null)
				EventSystem.current.SetSelectedGameObject(gameObject, eventData);
			IsPressed = true;
		}
		public virtual void OnPointerUp(PointerEventData eventData) { IsPressed = false; }
		public virtual void OnPointerEnter(PointerEventData eventData) { IsHighlighted = true; }
		public virtual void OnPointerExit(PointerEventData eventData) { IsHighlighted = false; }
		public virtual void OnSelect(BaseEventData eventData) { }
		public virtual void OnDeselect(BaseEventData eventData) { }
	}
}
