/*
 * Extension methods that fade a material's color alpha toward a target over a duration, once per
 * frame, with optional cancellation. Both public methods run FadeAsyncInternal. FadeOutAsync calls
 * ChangeTransparency(true) before it, and FadeInAsync calls ChangeTransparency(false) after it.
 * That call also runs after a cancellation, because the internal catch absorbs the exception.
 */
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Rendering;

namespace SELVILIN.Async
{
    public static class MaterialAsync
    {
        private static async Task FadeAsyncInternal(this Material pMat, float pDuration, float pTargetValue, CancelAction pCancelAction, CancellationToken pCt)
        {
            // RGB is captured once, so every frame writes these starting RGB values back with only
            // the alpha changed.
            Color actualColor = pMat.color;
            float initialAlpha = actualColor.a;
            float time = 0;

            try
            {
                while (time < pDuration)
                {
                    pCt.ThrowIfCancellationRequested();
                    // Mathf.Lerp clamps t to 0–1, and time starts at 0, so the first frame writes
                    // the initial alpha. For example, alpha 1 to 0 over 2 s reads 0.5 once 1 s has
                    // passed.
                    actualColor.a = Mathf.Lerp(initialAlpha, pTargetValue, time / pDuration);
                    pMat.color = actualColor;
                    time += Time.deltaTime;
                    await AsyncUtility.WaitForUpdate;
                }
                actualColor.a = pTargetValue;
                pMat.color = actualColor;
            }
            catch
            {
                if (pCancelAction == CancelAction.Final)
                {
                    actualColor.a = pTargetValue;
                    pMat.color = actualColor;
                }
                else if (pCancelAction == CancelAction.Initial)
                {
                    actualColor.a = initialAlpha;
                    pMat.color = actualColor;
                }
            }
        }
        public static async Task FadeOutAsync(this Material pMat, float pDuration, float pTargetValue, CancelAction pCancelAction = CancelAction.Stop, CancellationToken cancellationToken = default)
        {
            StandardShaderUtils.ChangeTransparency(pMat, true);
            await pMat.FadeAsyncInternal(pDuration, pTargetValue, pCancelAction, cancellationToken);
        }
        public static async Task FadeInAsync(this Material pMat, float pDuration, float pTargetValue = 1f, CancelAction pCancelAction = CancelAction.Stop, CancellationToken cancellationToken = default)
        {
            await pMat.FadeAsyncInternal(pDuration, pTargetValue, pCancelAction, cancellationToken);
            StandardShaderUtils.ChangeTransparency(pMat, false);
        }

    }
}
