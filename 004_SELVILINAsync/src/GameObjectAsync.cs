/*
 * Extension methods that toggle a GameObject's active state over time: one blinks it until a token
 * is cancelled, the other sets it after a delay.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace SELVILIN.Async
{
    public static class GameObjectAsync
    {
        public static async Task BlinkAsync(this GameObject go, float duration, CancelAction cancelaction, CancellationToken ct)
        {
            try
            {
                while (!ct.IsCancellationRequested)
                {
                    go.SetActive(!go.activeSelf);
                    await AsyncUtility.WaitForSecondsOrCancel(duration, ct);
                }
                // The loop exits only once cancellation is requested, so this line throws and
                // sends that exit into the catch. There, Initial leaves the object inactive, Final
                // leaves it active, and any other action keeps the last toggle.
                ct.ThrowIfCancellationRequested();
            }
            catch
            {
                if (cancelaction == CancelAction.Initial)
                    go.SetActive(false);

                else if (cancelaction == CancelAction.Final)
                    go.SetActive(true);
            }
        }
        public static async Task SetActiveDelayedAsync(this GameObject pGo, float pWaitForSecondDelay, bool pActive)
        {
            await AsyncUtility.WaitForSeconds(pWaitForSecondDelay);
            pGo.SetActive(pActive);
        }
    }
}
