/*
 * Extension methods that animate TextMeshPro text: swapping through strings, fading color or
 * alpha, and moving while fading, for one text or for an array of texts sharing a parent. Most
 * split the duration into a given number of equal steps with a wait after each; FadeColorAsync
 * instead counts fixed-update steps. The Delayed methods wait and then call their counterpart.
 * Cancellable overloads catch any exception from their loop and use CancelAction to choose the
 * state left behind. Of the methods without a token, only FadeColorAsync sets an end value after
 * its loop.
 */
using System.Threading;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;

namespace SELVILIN.Async
{
    public static class TextMeshProAsync
    {
        public static async Task SwapTexts(this TextMeshProUGUI pText, string[] pTargetValues, float pDuration, CancelAction cancelAtion, CancellationToken pCt)
        {
            // Each entry appears after its share of the duration, so the last one appears when the
            // full duration has passed: 3 entries over 1.5 s show at 0.5, 1.0 and 1.5 s. With an
            // empty array the loop is skipped and the text is unchanged.
            float wait = pDuration / pTargetValues.Length;

            try
            {
                for (int i = 0; i < pTargetValues.Length; i++)
                {
                    await AsyncUtility.WaitForSeconds(wait);
                    // The token is checked after each wait and before the text is set. On
                    // cancellation, Final shows the last entry and Initial shows the first entry
                    // of the array, not the text shown before the call.
                    pCt.ThrowIfCancellationRequested();
                    pText.SetText(pTargetValues[i]);
                }
            }
            catch
            {
                if (cancelAtion == CancelAction.Final)
                    pText.SetText(pTargetValues[^1]);

                else if (cancelAtion == CancelAction.Initial)
                    pText.SetText(pTargetValues[0]);
            }
        }
        public static async Task FadeColorAsync(this TMP_Text TMP, Color targetColor, float duration)
        {

            // The step count is the duration measured in fixed-update steps: 1 s at a 0.02 s fixed
            // step gives 50 steps, each adding a fiftieth of the color difference. The color is
            // then set to exactly targetColor.
            int iteration = Mathf.RoundToInt(duration / Time.fixedDeltaTime);
            Color ColorStep = (targetColor - TMP.color) / iteration;
            for (int i = 0; i < iteration; i++)
            {
                TMP.color += ColorStep;
                await AsyncUtility.WaitForFixedUpdate;
            }
            TMP.color = targetColor;
        }
        public static async Task FadeTranslateAsync(this TMP_Text pTMP, Vector3 pDest, float pDuration, int pIteration)
        {
            // The move is computed from the world position, but Translate without a Space argument
            // moves along the object's own axes. The steps therefore add up to pDest only while
            // the transform is unrotated. Alpha drops by 1/pIteration per step, whatever its
            // starting value.
            Vector3 move = (pDest - pTMP.transform.position) / pIteration;
            float fadestep = 1 / (float)pIteration;
            float durationstep = pDuration / pIteration;

            for (int i = 0; i < pIteration; i++)
            {
                pTMP.transform.Translate(move);
                pTMP.alpha -= fadestep;
                await Awaitable.WaitForSecondsAsync(durationstep);
            }
        }

        public static async Task FadeOutAsync(this TMP_Text pTMP, float pDuration, int pIteration)
        {
            float fadestep = 1 / (float)pIteration;
            float durationstep = pDuration / pIteration;

            for (int i = 0; i < pIteration; i++)
            {
                pTMP.alpha -= fadestep;
                await Awaitable.WaitForSecondsAsync(durationstep);
            }
        }
        public static async Task FadeInAsync(this TMP_Text pTMP, float pDuration, int pIteration)
        {
            float fadestep = 1 / (float)pIteration;
            float durationstep = pDuration / pIteration;

            for (int i = 0; i < pIteration; i++)
            {
                pTMP.alpha += fadestep;
                await Awaitable.WaitForSecondsAsync(durationstep);
            }
        }

        public static async Task ChildFadeTranslateAsync(this TMP_Text[] TMPComponents, Vector3 dest, float pDuration, int pIteration)
        {
            // The first text's parent is moved, not the texts themselves. The array must be
            // non-empty and its first element must have a parent. A text listed twice fades twice
            // per step.
            Transform pParent = TMPComponents[0].transform.parent;
            Vector3 pMoveStep = (dest - pParent.position) / pIteration;
            float pFadestep = 1 / (float)pIteration;
            float lDurationstep = pDuration / pIteration;

            for (int i = 0; i < pIteration; i++)
            {

                foreach (TMP_Text text in TMPComponents)
                    text.alpha -= pFadestep;
                pParent.Translate(pMoveStep);
                await Awaitable.WaitForSecondsAsync(lDurationstep);
            }
        }
        public static async Task DelayedFadeTranslateAsync(this TMP_Text TMP, float delay, Vector3 dest, float duration, int iteration)
        {
            await AsyncUtility.WaitForSeconds(delay);
            await TMP.FadeTranslateAsync(dest, duration, iteration);
        }

        public static async Task DelayedFadeAsync(this TMP_Text TMP, float delay, float duration, int iteration)
        {
            // DelayedFadeAsync lowers alpha, because the FadeOutAsync it calls does.
            await AsyncUtility.WaitForSeconds(delay);
            await TMP.FadeOutAsync(duration, iteration);
        }

        public static async Task DelayedChildFadeTranslateAsync(this TMP_Text[] TMPComponents, float delay, Vector3 dest, float duration, int iteration)
        {
            await AsyncUtility.WaitForSeconds(delay);
            await TMPComponents.ChildFadeTranslateAsync(dest, duration, iteration);
        }
        public static async Task FadeTranslateAsync(this TMP_Text TMP, Vector3 dest, float duration, int iteration, CancelAction cancelaction, CancellationToken ct)
        {
            Vector3 initialpos = TMP.transform.position;
            float initialalpha = TMP.alpha;
            Vector3 move = (dest - initialpos) / (float)iteration;
            float fadestep = 1f / iteration;
            float durationstep = duration / iteration;
            try
            {
                for (int i = 0; i < iteration; i++)
                {
                    ct.ThrowIfCancellationRequested();
                    TMP.transform.Translate(move);
                    TMP.alpha -= fadestep;
                    await AsyncUtility.WaitForSecondsOrCancel(durationstep, ct);
                }
            }
            catch
            {
                // Final places the text at dest with alpha 0, and Initial restores the saved
                // position and alpha. Any other action leaves the last step reached.
                if (cancelaction == CancelAction.Final)
                {
                    TMP.transform.position = dest;
                    TMP.alpha = 0f;
                }
                else if (cancelaction == CancelAction.Initial)
                {
                    TMP.transform.position = initialpos;
                    TMP.alpha = initialalpha;
                }
            }
        }

        /// <summary>
        /// Unlike the FadeInAsync without a token, this overload lowers alpha toward 0 and ends at
        /// exactly 0 on normal completion.
        /// </summary>
        public static async Task FadeInAsync(this TMP_Text TMP, float duration, int iteration, CancelAction cancelaction, CancellationToken ct)
        {
            float initialalpha = TMP.alpha;
            float fadestep = 1f / iteration;
            float durationstep = duration / iteration;
            try
            {
                for (int i = 0; i < iteration; i++)
                {
                    ct.ThrowIfCancellationRequested();
                    TMP.alpha -= fadestep;
                    await AsyncUtility.WaitForSecondsOrCancel(durationstep, ct);
                }
                TMP.alpha = 0f;
            }
            catch
            {
                // Final sets alpha to 0 and Initial restores the starting alpha. Any other action
                // keeps the current alpha, raised to 0 if the fixed 1/iteration steps took it
                // below.
                if (cancelaction == CancelAction.Final)
                    TMP.alpha = 0f;

                else if (cancelaction == CancelAction.Initial)
                    TMP.alpha = initialalpha;

                else if (TMP.alpha < 0f)
                    TMP.alpha = 0f;
            }
        }

        /// <summary>
        /// This overload raises alpha toward 1 and ends at exactly 1. On cancellation, any action
        /// other than Final or Initial keeps the current alpha, capped at 1.
        /// </summary>
        public static async Task FadeOutAsync(this TMP_Text TMP, float duration, int iteration, CancelAction cancelaction, CancellationToken ct)
        {
            float initialalpha = TMP.alpha;
            float fadestep = 1f / iteration;
            float durationstep = duration / iteration;

            try
            {
                for (int i = 0; i < iteration; i++)
                {
                    ct.ThrowIfCancellationRequested();
                    TMP.alpha += fadestep;
                    await AsyncUtility.WaitForSecondsOrCancel(durationstep, ct);
                }
                TMP.alpha = 1f;
            }
            catch
            {
                if (cancelaction == CancelAction.Final)
                    TMP.alpha = 1f;

                else if (cancelaction == CancelAction.Initial)
                    TMP.alpha = initialalpha;

                else if (TMP.alpha > 1f)
                    TMP.alpha = 1f;

            }
        }

        public static async Task ChildFadeTranslateAsync(this TMP_Text[] TMPComponents, Vector3 dest, float duration, int iteration, CancelAction cancelaction, CancellationToken ct)
        {
            Transform parent = TMPComponents[0].transform.parent;
            Vector3 initialpos = parent.position;
            // Each text's starting alpha is saved by index so Initial can restore the texts one by
            // one. The parent's starting world position is saved for the same reason.
            float[] intialaplha = new float[TMPComponents.Length];
            for (int i = 0; i < TMPComponents.Length; i++)
            {
                intialaplha[i] = TMPComponents[i].alpha;
            }
            Vector3 move = (dest - initialpos) / (float)iteration;
            float fadestep = 1f / iteration;
            float durationstep = duration / iteration;
            try
            {
                for (int i = 0; i < iteration; i++)
                {
                    ct.ThrowIfCancellationRequested();
                    foreach (TMP_Text text in TMPComponents)
                        text.alpha -= fadestep;

                    parent.Translate(move);
                    await AsyncUtility.WaitForSecondsOrCancel(durationstep, ct);
                }
            }
            catch
            {
                if (cancelaction == CancelAction.Final)
                {
                    foreach (TMP_Text text in TMPComponents)
                        text.alpha = 0f;
                    parent.position = dest;
                }
                else if (cancelaction == CancelAction.Initial)
                {
                    for (int i = 0; i < TMPComponents.Length; i++)
                    {
                        TMPComponents[i].alpha = intialaplha[i];
                    }
                    parent.position = initialpos;
                }
            }
        }
        public static async Task DelayedFadeTranslateAsync(this TMP_Text TMP, float delay, Vector3 dest, float duration, int iteration, CancelAction cancelaction, CancellationToken ct)
        {

            await AsyncUtility.WaitForSecondsOrCancel(delay, ct);
            try
            {
                // FadeTranslateAsync catches errors from its own loop, so this catch mainly sees a
                // cancellation found right after the delay. Final then applies the end state
                // directly. Nothing has moved or faded yet, so there is nothing for Initial to
                // restore.
                ct.ThrowIfCancellationRequested();
                await TMP.FadeTranslateAsync(dest, duration, iteration, cancelaction, ct);
            }
            catch
            {
                if (cancelaction == CancelAction.Final)
                {
                    TMP.transform.position = dest;
                    TMP.alpha = 0f;
                }
            }
        }

        public static async Task DelayedChildFadeTranslateAsync(this TMP_Text[] TMPComponents, float delay, Vector3 dest, float duration, int iteration, CancelAction cancelaction, CancellationToken ct)
        {
            await AsyncUtility.WaitForSecondsOrCancel(delay, ct);
            try
            {
                // As in DelayedFadeTranslateAsync, a cancellation seen right after the delay lands
                // here before any text has changed. Only Final has work to do: it clears every
                // alpha and moves the shared parent to dest.
                ct.ThrowIfCancellationRequested();
                await TMPComponents.ChildFadeTranslateAsync(dest, duration, iteration, cancelaction, ct);
            }
            catch
            {
                if (cancelaction == CancelAction.Final)
                {
                    foreach (TMP_Text text in TMPComponents)
                        text.alpha = 0f;
                    TMPComponents[0].transform.parent.position = dest;
                }
            }
        }

    }
}
