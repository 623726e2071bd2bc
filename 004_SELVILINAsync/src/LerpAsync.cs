using System;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace SELVILIN.Async
{
    /// <summary>
    /// The frame loop shared by the time-based tweens: pApply gets the progress from 0 towards 1
    /// once per frame for pDuration seconds, then exactly 1. On cancel, Final applies 1, Initial
    /// applies 0 and Stop keeps the last progress applied.
    /// </summary>
    internal static class LerpAsync
    {
        internal static async Task RunAsync(Action<float> pApply, float pDuration, CancelAction pCancelAction, CancellationToken pCt)
        {
            float time = 0;
            try
            {
                while (time < pDuration)
                {
                    pCt.ThrowIfCancellationRequested();
                    pApply(time / pDuration);
                    time += Time.deltaTime;
                    await AsyncUtility.WaitForUpdate;
                }
                pCt.ThrowIfCancellationRequested();
                pApply(1f);
            }
            catch (OperationCanceledException)
            {
                if (pCancelAction == CancelAction.Final)
                    pApply(1f);

                else if (pCancelAction == CancelAction.Initial)
                    pApply(0f);
            }
        }
    }
}
