/*
 * Extension methods that change an orthographic camera's size by a relative amount over a
 * duration. The change is shaped by an AnimationCurve and advanced once per frame through
 * AsyncUtility.WaitForUpdate. The cancellable overload takes a CancelAction that picks the size
 * left behind on cancellation.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace SELVILIN.Async
{
    public static class CameraAsync
    {
        public static async Task ZoomOrthographicAsync(this Camera pCamera, float pValueToAdd, float pDuration, AnimationCurve pEase)
        {
            float initialvalue = pCamera.orthographicSize;
            float finalvalue = initialvalue + pValueToAdd;
            // time starts at one frame's deltaTime, so the first frame already shows one frame of
            // progress. If pDuration is at or below that, the loop is skipped and the size goes
            // straight to the final value.
            float time = Time.deltaTime;

            while (time < pDuration)
            {
                // LerpUnclamped lets curve values outside 0–1 overshoot: from size 5 with
                // pValueToAdd 2, a curve value of 1.2 gives 7.4.
                pCamera.orthographicSize = Mathf.LerpUnclamped(initialvalue, finalvalue, pEase.Evaluate(time / pDuration));
                time += Time.deltaTime;
                await AsyncUtility.WaitForUpdate;
            }

            pCamera.orthographicSize = finalvalue;
        }

        public static async Task ZoomOrthographicAsync(this Camera pCamera, float pValueToAdd, float pDuration, AnimationCurve pEase, CancellationToken pCt, CancelAction pCancelAction = CancelAction.Stop)
        {
            float initialvalue = pCamera.orthographicSize;
            float finalvalue = initialvalue + pValueToAdd;
            float time = Time.deltaTime;

            try
            {
                while (time < pDuration)
                {
                    pCt.ThrowIfCancellationRequested();
                    pCamera.orthographicSize = Mathf.LerpUnclamped(initialvalue, finalvalue, pEase.Evaluate(time / pDuration));
                    time += Time.deltaTime;
                    await AsyncUtility.WaitForUpdate;
                }

            }
            catch
            {
                if (pCancelAction == CancelAction.Final)
                    pCamera.orthographicSize = finalvalue;

                else if (pCancelAction == CancelAction.Initial)
                    pCamera.orthographicSize = initialvalue;
            }
            // The size snaps to the final value only when the token is not cancelled, so after a
            // cancellation the catch's choice stands.
            if (!pCt.IsCancellationRequested)
                pCamera.orthographicSize = finalvalue;
        }
    }
}
