using UnityEngine;

/// <summary>
/// Collider2D圖形點擊遮罩
/// </summary>
[RequireComponent(typeof(PolygonCollider2D))]
public class Collider2DRaycastBlocker : MonoBehaviour, ICanvasRaycastFilter
{
    #region 欄位資訊

    private PolygonCollider2D _collider;
    private RectTransform _rectTransform;

    #endregion

    #region 事件

    private void Awake()
    {
        _collider = GetComponent<PolygonCollider2D>();
        _rectTransform = transform as RectTransform;
    }

    #endregion

    #region 方法

    // 點擊事件遮罩檢查
    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        Vector2 localPoint;
        // If the screen point cannot be projected onto the rect's plane, the click is rejected.
        if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(_rectTransform, sp, eventCamera, out localPoint))
        {
            return false;
        }

        // OverlapPoint takes world space and applies the collider offset itself, so the point
        // is only transformed before testing.
        return _collider.OverlapPoint(_rectTransform.TransformPoint(localPoint));
    }

    #endregion
}
