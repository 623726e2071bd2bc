/*
 * Extension methods on RectTransform that read and write its edge insets, size and anchors, get
 * its world-space rectangle, and move it to a screen position while pushing it back inside the
 * screen. Left and bottom map straight to offsetMin, while right and top are stored negated in
 * offsetMax, so positive arguments mean inward insets on every side. WorldRect and Contains build
 * on the engine's four-corner GetWorldCorners. The two-point GetWorldCorners overload instead maps
 * the local rect through localToWorldMatrix.
 */
using UnityEngine;

namespace SELVILIN.Extensions
{
    public static class RectTransformExtensions
    {
        public static void SetLeft(this RectTransform rt, float left)
        {
            rt.offsetMin = new Vector2(left, rt.offsetMin.y);
        }

        public static float GetLeft(this RectTransform rt)
        {
            return rt.offsetMin.x;
        }

        public static void SetRight(this RectTransform rt, float right)
        {
            // The right offset is measured outward from the right anchor, so it is negated:
            // SetRight(10) stores offsetMax.x = -10, a 10-unit inset, and GetRight reads that back
            // as 10.
            rt.offsetMax = new Vector2(-right, rt.offsetMax.y);
        }

        public static float GetRight(this RectTransform rt)
        {
            return -rt.offsetMax.x;
        }

        public static void SetTop(this RectTransform rt, float top)
        {
            rt.offsetMax = new Vector2(rt.offsetMax.x, -top);
        }

        public static void SetBottom(this RectTransform rt, float bottom)
        {
            rt.offsetMin = new Vector2(rt.offsetMin.x, bottom);
        }

        public static float HorizontalMargin(this RectTransform rt)
        {
            // Because offsetMax.x holds the negated right inset, the difference is left plus
            // right; left 5 and right 10 (offsetMax.x = -10) gives 15.
            return rt.offsetMin.x - rt.offsetMax.x;
        }

        public static float VerticalMargin(this RectTransform rt)
        {
            return rt.offsetMin.y - rt.offsetMax.y;
        }

        public static void SetHeight(this RectTransform rt, float height)
        {
            rt.sizeDelta = new Vector2(rt.sizeDelta.x, height);
        }

        public static void SetWidht(this RectTransform rt, float width)
        {
            rt.sizeDelta = new Vector2(width, rt.sizeDelta.y);
        }

        public static void CopyValuesFrom(this RectTransform rt, RectTransform Tocopy)
        {
            rt.anchorMin = Tocopy.anchorMin;
            rt.anchorMax = Tocopy.anchorMax;
            rt.anchoredPosition = Tocopy.anchoredPosition;
            rt.sizeDelta = Tocopy.sizeDelta;
            rt.localScale = Tocopy.localScale;
        }

        public static Rect WorldRect(this RectTransform rt)
        {
            var corners = new Vector3[4];
            rt.GetWorldCorners(corners);

            // corners[0] is the bottom-left world corner, and the size is the local rect size
            // times lossyScale, so any rotation is ignored.
            return new Rect(
                corners[0],
                new Vector2(
                    rt.lossyScale.x * rt.rect.size.x,
                    rt.lossyScale.y * rt.rect.size.y));
        }


        public static bool Contains(this RectTransform rt, Vector2 point)
        {
            return rt.WorldRect().Contains(point);
        }

        public static void SetMaxStretch(this RectTransform rt)
        {
            // Zero offsets put every edge on its anchor, so the rect fills exactly the area its
            // anchors span.
            rt.offsetMin = new Vector2(0, 0);
            rt.offsetMax = new Vector2(0, 0);
        }

        public static void AdjustScreenPosition(this RectTransform pRt, Vector3 pPos, Vector2 pPadding = default(Vector2))
        {
            pRt.position = pPos;
            var corners = new Vector3[4];
            var adjustement = new Vector3();

            pRt.GetWorldCorners(corners);

            // corners[0] is bottom-left and corners[2] is top-right, compared directly against
            // Screen pixel sizes; e.g. corners[0].x = -20 with padding 5 shifts right by 25. The
            // left edge wins when both sides overflow.
            if (corners[0].x < 0)
            {
                adjustement.x = -corners[0].x + pPadding.x;
            }
            else if (corners[2].x > Screen.width)
            {
                adjustement.x = Screen.width - corners[2].x - pPadding.x;
            }

            // The top edge is checked first, so a rect taller than the screen is aligned to the
            // top.
            if (corners[2].y > Screen.height)
            {
                adjustement.y = Screen.height - corners[2].y - pPadding.y;
            }
            else if (corners[0].y < 0)
            {
                adjustement.y = -corners[0].y + pPadding.y;
            }

            pRt.position = pPos + adjustement;
        }

        public static Vector2[] GetWorldCorners(this RectTransform pTransform)
        {
            // Only the min and max corners of the local rect are transformed, giving two points
            // rather than a bounding box when the rect is rotated.
            var temp = pTransform.rect;
            var result = new Vector2[2];
            result[0].x = temp.xMin;
            result[0].y = temp.yMin;
            result[1].x = temp.xMax;
            result[1].y = temp.yMax;
            var mat = pTransform.localToWorldMatrix;
            for (int i = 0; i < 2; i++)
                result[i] = mat.MultiplyPoint(result[i]);
            return result;
        }
    }
}
