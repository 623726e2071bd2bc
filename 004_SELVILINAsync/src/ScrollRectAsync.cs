/*
 * Scrolls a ScrollRect by a normalized offset over time. Each method reads the current position,
 * clamps the target to 0..1 and passes a lerp to LerpAsync.RunAsync, which applies it once per
 * frame and then follows the cancel rule. The methods differ only in which axes they move.
 */
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

namespace SELVILIN.Async
{
    public static class ScrollRectAsync
    {
        /// <summary>
        /// Scrolls by the normalized pOffset (each axis clamped to 0..1) over pDuration seconds.
        /// On cancel, Final jumps to the end, Initial goes back and Stop stays where it is.
        /// </summary>
        public static Task UpdateAsync(this ScrollRect pScrollRect, Vector2 pOffset, float pDuration, CancelAction pCancelAction, CancellationToken pCt)
        {
            // The start is captured once, so progress 0 (Initial on cancel) returns exactly here.
            Vector2 initial = pScrollRect.normalizedPosition;
            // Each axis is clamped separately: x 0.8 with offset 0.5 gives 1.3, clamped to 1.
            Vector2 target = new Vector2(Mathf.Clamp01(initial.x + pOffset.x), Mathf.Clamp01(initial.y + pOffset.y));
            return LerpAsync.RunAsync(t => pScrollRect.normalizedPosition = Vector2.Lerp(initial, target, t), pDuration, pCancelAction, pCt);
        }

        public static Task UpdateHorizontalAsync(this ScrollRect pScrollRect, float pOffset, float pDuration, CancelAction pCancelAction, CancellationToken pCt)
        {
            float initial = pScrollRect.horizontalNormalizedPosition;
            // A negative offset scrolls back, stopping at 0.
            float target = Mathf.Clamp01(initial + pOffset);
            return LerpAsync.RunAsync(t => pScrollRect.horizontalNormalizedPosition = Mathf.Lerp(initial, target, t), pDuration, pCancelAction, pCt);
        }

        public static Task UpdateVerticalAsync(this ScrollRect pScrollRect, float pOffset, float pDuration, CancelAction pCancelAction, CancellationToken pCt)
        {
            float initial = pScrollRect.verticalNormalizedPosition;
            float target = Mathf.Clamp01(initial + pOffset);
            // Mathf.Lerp clamps t, so progress never overshoots the target.
            return LerpAsync.RunAsync(t => pScrollRect.verticalNormalizedPosition = Mathf.Lerp(initial, target, t), pDuration, pCancelAction, pCt);
        }
    }
}
