/*
 * Narrows a SoundButton's hit area to a PolygonCollider2D on the same object. Enter and move
 * events convert the pointer into this RectTransform's local space and test it against the
 * collider, keeping IsHovered in step. Move events raise enter or exit as the pointer crosses the
 * polygon's edge. Press and click reach the base button only while IsHovered is true.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(PolygonCollider2D))]
public class Polygon2DButton : SoundButton, IPointerMoveHandler
{
    private PolygonCollider2D _collider;
    private RectTransform _rectTransform;

    public bool IsHovered
    {
        get;
        private set;
    }

    protected override void Awake()
    {
        base.Awake();

        _collider = GetComponent<PolygonCollider2D>();
        _rectTransform = transform as RectTransform;
    }

    public override void OnPointerDown(PointerEventData pEventData)
    {
        if (IsHovered)
        {
            base.OnPointerDown(pEventData);
        }
    }

    public override void OnPointerClick(PointerEventData pEventData)
    {
        if (IsHovered)
        {
            base.OnPointerClick(pEventData);
        }
    }

    public override void OnPointerEnter(PointerEventData pEventData)
    {
        if (IsPointerInsideCollider(pEventData))
        {
            IsHovered = true;
            base.OnPointerEnter(pEventData);
        }
    }

    public virtual void OnPointerMove(PointerEventData pEventData)
    {
        bool isInside = IsPointerInsideCollider(pEventData);

        if (isInside && !IsHovered)
        {
            OnPointerEnter(pEventData);
        }
        else if (!isInside && IsHovered)
        {
            OnPointerExit(pEventData);
        }
    }

    public override void OnPointerExit(PointerEventData pEventData)
    {
        // Guarded by IsHovered, so a move-triggered exit and the event system's own exit do not
        // both reach the base.
        if (IsHovered)
        {
            IsHovered = false;
            base.OnPointerExit(pEventData);
        }
    }

    private bool IsPointerInsideCollider(PointerEventData eventData)
    {
        // A null camera converts the point as for a screen-space overlay canvas; a point that
        // cannot be mapped counts as outside.
        if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(_rectTransform, eventData.position, null, out Vector2 localPoint))
        {
            return false;
        }

        // The local point is converted to world space, because OverlapPoint tests world positions
        // (and applies the collider offset itself).
        return _collider.OverlapPoint((Vector2)_rectTransform.TransformPoint(localPoint));
    }
}
