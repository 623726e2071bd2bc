/*
 * Extension methods that step a Slider's value to a target in a given number of equal steps, with
 * a wait between steps.
 */
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

namespace SELVILIN.Async
{
    public static class SliderAsync
    {
        public static async Task ChangeValueAsync(this Slider pSlider, float pTargetvalue, float pDuration, int pIteration)
        {
            float initialValue = pSlider.value;
            float step = (pTargetvalue - initialValue) / pIteration;
            float durationstep = pDuration / pIteration;
            // valr keeps its own running value, so any clamping or rounding the slider applies to
            // what it stores does not affect the next step. For example, 0 to 1 in 5 iterations
            // writes 0.2, 0.4 and so on up to 1.0.
            float valr = initialValue;
            for (int i = 0; i < pIteration; i++)
            {
                valr = valr + step;
                pSlider.value = valr;
                await Awaitable.WaitForSecondsAsync(durationstep);
            }
            pSlider.value = pTargetvalue;
        }
        public static async Task ChangeValueAsync(this Slider slider, float targetvalue, float duration, int iteration, CancelAction cancelaction, CancellationToken ct)
        {
            float initial = slider.value;
            float step = (targetvalue - initial) / iteration;
            float durationstep = duration / iteration;
            try
            {
                for (int i = 0; i < iteration; i++)
                {
                    ct.ThrowIfCancellationRequested();
                    // Here the step is added to the value read back from the slider, so any
                    // clamping or rounding it applies carries into later steps.
                    slider.value += step;
                    await AsyncUtility.WaitForSecondsRealtimeOrCancel(durationstep, ct);
                }
                slider.value = targetvalue;
            }
            catch
            {
                if (cancelaction == CancelAction.Initial)
                    slider.value = initial;

                else if (cancelaction == CancelAction.Final)
                    slider.value = targetvalue;
            }
        }
    }
}
