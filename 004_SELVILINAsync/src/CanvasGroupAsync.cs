/*
 * Extension methods that step a CanvasGroup's alpha toward a value over time. FadeAsync spreads
 * the change over the fixed-update steps in the duration. The others split the duration into a
 * given number of equal waits, change alpha by 1/iteration per wait, and set the exact end value
 * afterwards. Cancellable overloads use CancelAction to choose the alpha left on cancellation.
 */
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace SELVILIN.Async
{
    public static class CanvasGroupAsync
    {
        public static async Task FadeAsync(this CanvasGroup group, float duration, float targetAplha)
        {
            // The step count is the duration measured in fixed-update steps: 0.5 s at a 0.02 s
            // fixed step gives 25 steps. If the count rounds to 0, the loop is skipped and alpha
            // is set straight to the target.
            float iteration = Mathf.RoundToInt(duration / Time.fixedDeltaTime);
            float Step = (targetAplha - group.alpha) / (float)iteration;
            for (int i = 0; i < iteration; i++)
            {
                group.alpha += Step;
                await AsyncUtility.WaitForFixedUpdate;
            }
            group.alpha = targetAplha;
        }

        public static async Task FadeInAsync(this CanvasGroup pGroup, float pDuration, int pIteration)
        {
            // This method lowers alpha, and the step ignores the starting alpha. With pIteration 4
            // and pDuration 1, alpha drops 0.25 every 0.25 s, and the line after the loop sets it
            // to exactly 0.
            float fadestep = 1f / pIteration;
            float durationstep = pDuration / pIteration;

            for (int i = 0; i < pIteration; i++)
            {
                pGroup.alpha -= fadestep;
                await Awaitable.WaitForSecondsAsync(durationstep);
            }
            pGroup.alpha = 0f;
        }

        public static async Task FadeOutAsync(this CanvasGroup pGroup, float pDuration, int pIteration)
        {
            float step = 1f / pIteration;
            float durationstep = pDuration / pIteration;

            for (int i = 0; i < pIteration; i++)
            {
                pGroup.alpha += step;
                await Awaitable.WaitForSecondsAsync(durationstep);
            }
            pGroup.alpha = 1f;
        }
        /// <summary>
        /// This overload lowers alpha toward 0, and the cancellable FadeInAsync below raises it
        /// toward 1.
        /// </summary>
        public static async Task FadeOutAsync(this CanvasGroup group, float duration, int iteration, CancelAction cancelaction, CancellationToken ct)
        {
            float initialalpha = group.alpha;
            float fadestep = 1f / iteration;
            float durationstep = duration / iteration;
            try
            {
                for (int i = 0; i < iteration; i++)
                {
                    ct.ThrowIfCancellationRequested();
                    group.alpha -= fadestep;
                    await AsyncUtility.WaitForSecondsOrCancel(durationstep, ct);
                }
                group.alpha = 0f;
            }
            catch
            {
                // The catch takes any exception from the loop. Final sets alpha to 0, Initial
                // restores the alpha read at the start, and any other action leaves the alpha of
                // the last step reached.
                if (cancelaction == CancelAction.Final)
                    group.alpha = 0f;

                else if (cancelaction == CancelAction.Initial)
                    group.alpha = initialalpha;
            }
        }

        public static async Task FadeInAsync(this CanvasGroup group, float duration, int iteration, CancelAction cancelaction, CancellationToken ct)
        {
            float initialalpha = group.alpha;
            float fadestep = 1f / iteration;
            float durationstep = duration / iteration;
            try
            {
                for (int i = 0; i < iteration; i++)
                {
                    ct.ThrowIfCancellationRequested();
                    group.alpha += fadestep;
                    await AsyncUtility.WaitForSecondsOrCancel(durationstep, ct);
                }
                group.alpha = 1f;
            }
            catch
            {
                if (cancelaction == CancelAction.Final)
                    group.alpha = 1f;

                else if (cancelaction == CancelAction.Initial)
                    group.alpha = initialalpha;
            }
        }


    }
}
