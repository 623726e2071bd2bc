/*
 * Converts pixel distances inside a ScrollRect's viewport into normalized scroll offsets and
 * applies them, so a target RectTransform can be centered or just brought into view.
 * NormalizeScrollDistance divides a distance by how far the content extends past the viewport on
 * one axis. ScrollToCenter and GetScrollOffsetNormalized measure the target in viewport space and
 * pass those gaps to it. AddScroll then adds the result to the current normalized position,
 * clamped to 0..1. If no viewport is assigned, the ScrollRect's own RectTransform stands in for
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELVILIN.Extensions
{
    public static class ScrollRectExtensions
    {
        /// <summary>
        /// Takes a pixel distance along some axis and returns the scroll offset from 0 to 1 where 0 is top and 1 is bottom.
        /// Note: For the content that holds a GridLayout or HoriztontalLayout the axis should be reversed (so 0 is bottom and 1 is top, like unity ui is elswhere)).
        /// </summary>
        public static float NormalizeScrollDistance(this ScrollRect pScrollRect, int pAxis, float pDistance)
        {
            var viewport = pScrollRect.viewport != null ? pScrollRect.viewport : pScrollRect.GetComponent<RectTransform>();
            var viewRect = new Bounds(viewport.rect.center, viewport.rect.size);

            // Without content the bounds are empty, so the range below is just the negated
            // viewport size.
            var bounds = pScrollRect.content != null
                ? RectTransformUtility.CalculateRelativeRectTransformBounds(viewport.transform, pScrollRect.content.transform)
                : new Bounds();

            // The scrollable range is content size minus viewport size on the chosen axis (0 = x,
            // 1 = y); content 1000 and viewport 400 give 600, so a distance of 150 becomes 0.25.
            var size = bounds.size[pAxis] - viewRect.size[pAxis];

            return pDistance / size;
        }

        /// <summary>
        /// 新しく center する場所をセットする
        /// </summary>
        public static void ScrollToCenter(this ScrollRect pScrollRect, RectTransform pTarget)
        {
            var viewport = pScrollRect.viewport != null ? pScrollRect.viewport : pScrollRect.GetComponent<RectTransform>();
            var bounds = RectTransformUtility.CalculateRelativeRectTransformBounds(viewport.transform, pTarget);

            // The gap from the target's center to the viewport's center is negated because a
            // target below center must lower verticalNormalizedPosition; a target center at -150
            // with the viewport center at 0 and a range of 600 adds -0.25.
            pScrollRect.AddScroll(new Vector2(
                -pScrollRect.NormalizeScrollDistance(0, viewport.rect.center.x - bounds.center.x),
                -pScrollRect.NormalizeScrollDistance(1, viewport.rect.center.y - bounds.center.y)));
        }

        /// <summary>
        /// 新しく center する場所をセットするただし最小に動かすだけ
        /// </summary>
        public static void ScrollTo(this ScrollRect pScrollRect, RectTransform pTarget)
        {
            // Unlike ScrollToCenter, this moves only enough to bring the target's overflowing edge
            // inside the viewport.
            pScrollRect.AddScroll(pScrollRect.GetScrollOffsetNormalized(pTarget));
        }

        /// <summary>
        /// Toでスクロールすると画面外に出ている部分がどこまで移動かを返す
        /// </summary>
        public static Vector2 GetScrollOffsetNormalized(this ScrollRect pScrollRect, RectTransform pTarget)
        {
            var viewport = pScrollRect.viewport != null ? pScrollRect.viewport : pScrollRect.GetComponent<RectTransform>();

            var viewRect = viewport.rect;
            var bounds = RectTransformUtility.CalculateRelativeRectTransformBounds(viewport.transform, pTarget);

            var offset = new Vector2();
            // Only enabled axes get an offset; a disabled axis stays 0.
            if (pScrollRect.vertical)
            {
                // If the target's bottom is below the viewport's bottom, the positive gap becomes
                // a negative offset that scrolls down just far enough to line the bottoms up. With
                // the else-if, a target taller than the viewport is aligned by its bottom only.
                if (viewRect.yMin > bounds.min.y)
                {
                    offset.y = -pScrollRect.NormalizeScrollDistance(1, viewRect.yMin - bounds.min.y);
                }
                else if (viewRect.yMax < bounds.max.y)
                {
                    offset.y = -pScrollRect.NormalizeScrollDistance(1, viewRect.yMax - bounds.max.y);
                }
            }

            if (pScrollRect.horizontal)
            {
                // Same rule horizontally: overflow on the left gives a negative offset, and the
                // left edge wins over the right.
                if (viewRect.xMin > bounds.min.x)
                {
                    offset.x = -pScrollRect.NormalizeScrollDistance(0, viewRect.xMin - bounds.min.x);
                }
                else if (viewRect.xMax < bounds.max.x)
                {
                    offset.x = -pScrollRect.NormalizeScrollDistance(0, viewRect.xMax - bounds.max.x);
                }
            }

            return offset;
        }

        public static void AddScroll(this ScrollRect pScrollRect, Vector2 pNormalizesOffset)
        {
            // With both axes enabled, both components are updated in one normalizedPosition
            // assignment.
            if (pScrollRect.vertical && pScrollRect.horizontal)
            {
                pScrollRect.normalizedPosition = new Vector2(
                    Mathf.Clamp(pScrollRect.horizontalNormalizedPosition + pNormalizesOffset.x, 0, 1),
                    Mathf.Clamp(pScrollRect.verticalNormalizedPosition + pNormalizesOffset.y, 0, 1));
            }
            else if (pScrollRect.horizontal)
            {
                pScrollRect.horizontalNormalizedPosition = Mathf.Clamp(pScrollRect.horizontalNormalizedPosition + pNormalizesOffset.x, 0, 1);
            }
            else
            {
                pScrollRect.verticalNormalizedPosition = Mathf.Clamp(pScrollRect.verticalNormalizedPosition + pNormalizesOffset.y, 0, 1);
            }
        }
    }
}
