using System;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

namespace SELVILIN.Async
{
    public static class ImgAsync
    {
        /// <summary>
        /// Raises the image alpha by 1/pIteration per step and ends at exactly 1 (the image is shown).
        /// </summary>
        public static Task FadeOutAsync(this Image pImg, float pDuration, int pIteration)
            => pImg.FadeAlphaAsync(1f, pDuration, pIteration, CancelAction.Stop, CancellationToken.None);

        /// <summary>
        /// Lowers the image alpha by 1/pIteration per step and ends at exactly 0 (the image is hidden).
        /// </summary>
        public static Task FadeInAsync(this Image pImg, float pDuration, int pIteration)
            => pImg.FadeAlphaAsync(0f, pDuration, pIteration, CancelAction.Stop, CancellationToken.None);

        /// <summary>
        /// Ends at alpha 1. On cancel, Final sets 1, Initial restores the starting alpha and Stop
        /// keeps the current value.
        /// </summary>
        public static Task FadeOutAsync(this Image pImg, float pDuration, int pIteration, CancelAction pCancelAction, CancellationToken pCt)
            => pImg.FadeAlphaAsync(1f, pDuration, pIteration, pCancelAction, pCt);

        /// <summary>
        /// Same cancel rules as the fade up, with Final meaning alpha 0.
        /// </summary>
        public static Task FadeInAsync(this Image pImg, float pDuration, int pIteration, CancelAction pCancelAction, CancellationToken pCt)
            => pImg.FadeAlphaAsync(0f, pDuration, pIteration, pCancelAction, pCt);

        private static async Task FadeAlphaAsync(this Image pImg, float pTarget, float pDuration, int pIteration, CancelAction pCancelAction, CancellationToken pCt)
        {
            Color color = pImg.color;
            float initialAlpha = color.a;
            float fadestep = (pTarget > 0f ? 1f : -1f) / pIteration;
            float durationstep = pDuration / pIteration;
            try
            {
                for (int i = 0; i < pIteration; i++)
                {
                    pCt.ThrowIfCancellationRequested();
                    color.a = Mathf.Clamp01(color.a + fadestep);
                    pImg.color = color;
                    // A cancel during the wait throws at once, which leads to the catch below.
                    await Awaitable.WaitForSecondsAsync(durationstep, pCt);
                }
                color.a = pTarget;
            }
            catch (OperationCanceledException)
            {
                if (pCancelAction == CancelAction.Final)
                    color.a = pTarget;

                else if (pCancelAction == CancelAction.Initial)
                    color.a = initialAlpha;
            }
            pImg.color = color;
        }

        /// <summary>
        /// Moves fillAmount linearly to pTarget over pDuration seconds, one write per frame, then
        /// sets the exact target. On cancel, Final sets the target, Initial restores the start
        /// value and Stop keeps the last written value.
        /// </summary>
        public static Task FillUpdateAsync(this Image pImg, float pTarget, float pDuration, CancelAction cancelAtion = CancelAction.Final, CancellationToken pCt = default)
        {
            float initialValue = pImg.fillAmount;
            return LerpAsync.RunAsync(t => pImg.fillAmount = Mathf.Lerp(initialValue, pTarget, t), pDuration, cancelAtion, pCt);
        }
    }
}
