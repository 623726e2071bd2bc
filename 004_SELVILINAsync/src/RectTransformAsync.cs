/*
 * Extension methods that move a RectTransform's anchored position toward a destination. The move
 * runs either along an AnimationCurve once per frame or in a fixed number of equal steps with
 * timed waits. On cancellation, CancelAction Initial restores the start, Final jumps to the
 * destination, and any other value leaves the last position reached.
 */
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace SELVILIN.Async
{
    public static class RectTransformAsync
    {
        public static async Task MoveAnchoredPos(this RectTransform pRectTrans, Vector2 pFinalvalue, float pDuration, AnimationCurve pEase)
        {
            float time = 0;
            Vector3 initialValue = pRectTrans.anchoredPosition;

            while (time < pDuration)
            {
                // The frame is awaited before time advances, so the last pass can evaluate the
                // curve past 1. Over 1 s with 0.3 s frames, t runs 0.3, 0.6, 0.9 and 1.2 before
                // the loop ends and the position snaps to pFinalvalue.
                await Awaitable.NextFrameAsync();
                time += Time.deltaTime;
                pRectTrans.anchoredPosition = Vector2.LerpUnclamped(initialValue, pFinalvalue, pEase.Evaluate(time / pDuration));
            }

            pRectTrans.anchoredPosition = pFinalvalue;
        }

        public static async Task MoveAnchoredPos(this RectTransform pRectTrans, Vector2 pFinalvalue, float pDuration, AnimationCurve pEase, CancelAction pCancelaction, CancellationToken pCt)
        {
            float time = 0;
            Vector3 initialValue = pRectTrans.anchoredPosition;

            try
            {
                while (time < pDuration)
                {
                    await Awaitable.NextFrameAsync();
                    // Cancellation is checked after each frame wait and before the position is
                    // written, so no new position is applied once cancellation is seen.
                    pCt.ThrowIfCancellationRequested();
                    time += Time.deltaTime;
                    pRectTrans.anchoredPosition = Vector2.LerpUnclamped(initialValue, pFinalvalue, pEase.Evaluate(time / pDuration));
                }

                pRectTrans.anchoredPosition = pFinalvalue;
            }
            catch
            {
                if (pCancelaction == CancelAction.Initial)
                    pRectTrans.anchoredPosition = initialValue;

                else if (pCancelaction == CancelAction.Final)
                    pRectTrans.anchoredPosition = pFinalvalue;
            }
        }
        public static async Task TranslateAsync(this RectTransform rect, Vector3 dest, float duration, int iteration, CancelAction cancelaction, CancellationToken ct)
        {
            Vector3 initialpos = rect.anchoredPosition3D;
            // Each step moves by an equal share of the offset, z included, and no assignment of
            // dest follows the loop. The end position on normal completion is therefore the sum of
            // the steps.
            Vector3 move = (dest - initialpos) / iteration;
            float durationstep = duration / iteration;

            try
            {
                for (int i = 0; i < iteration; i++)
                {
                    ct.ThrowIfCancellationRequested();
                    rect.anchoredPosition3D += move;
                    await AsyncUtility.WaitForSecondsOrCancel(durationstep, ct);
                }
            }
            catch
            {
                if (cancelaction == CancelAction.Initial)
                    rect.anchoredPosition3D = initialpos;

                else if (cancelaction == CancelAction.Final)
                    rect.anchoredPosition3D = dest;
            }
        }
        /// <summary>
        /// The eased form: moves anchoredPosition to dest (z dropped) as MoveAnchoredPos does.
        /// </summary>
        public static Task TranslateAsync(this RectTransform rect, Vector3 dest, float duration, AnimationCurve ease, CancelAction cancelaction, CancellationToken ct = default)
            => rect.MoveAnchoredPos(dest, duration, ease, cancelaction, ct);
    }
}
