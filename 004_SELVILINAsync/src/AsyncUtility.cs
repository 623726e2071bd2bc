/*
 * Supplies frame-based and time-based waits built on Unity's Awaitable, plus helpers that combine
 * them with cancellation tokens, conditions and Addressables operation handles. Timed waits race
 * against WaitUntilCancellationRequested through Task.WhenAny, so a cancel ends the wait early
 * without throwing. The Awaitable combinators instead poll IsCompleted once per frame, and
 * WrapErrors sends a task's exception to the Unity console.
 */
using UnityEngine;
using System;
using System.Threading.Tasks;
using System.Threading;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace SELVILIN.Async
{
    internal class NamespaceDoc
    {
    }

    public static class AsyncUtility
    {
        #region Internal useful static variable
        /// <summary>
        /// Each read creates a fresh Awaitable, so every access starts a new wait.
        /// </summary>
        public static Awaitable WaitForEndOfFrame => Awaitable.EndOfFrameAsync();
        public static Awaitable WaitForUpdate => Awaitable.NextFrameAsync();
        public static Awaitable WaitForFixedUpdate => Awaitable.FixedUpdateAsync();
        #endregion

        #region Wait functions
        public static async Task WaitForSecondsOrCancel(float pTime, CancellationToken pCt)
        {
            // An already cancelled token returns at once; otherwise whichever of the timeout and
            // the cancellation finishes first ends the wait, and cancellation does not throw.
            if (!pCt.IsCancellationRequested)
                await Task.WhenAny(new[] { WaitUntilCancellationRequested(pCt), WaitForSeconds(pTime) });
        }

        public static async Task WaitUntilCancellationRequested(CancellationToken pCt)
        {
            // Completes from the token's registration, so no thread is held while waiting.
            var lCancelled = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            using (pCt.Register(() => lCancelled.TrySetResult(true)))
                await lCancelled.Task;
        }

        public static async Task WaitForSeconds(float pTime) => await Awaitable.WaitForSecondsAsync(pTime);
        public static async Task WaitForSecondsRealtime(float pTime)
        {
            // Unscaled, so the wait runs on while the game is paused (timeScale 0).
            float lEnd = Time.realtimeSinceStartup + pTime;
            // Checked once per frame, so the wait ends on the first frame at or past lEnd; a pTime
            // of zero or less returns without yielding.
            while (Time.realtimeSinceStartup < lEnd)
                await Awaitable.NextFrameAsync();
        }
        public static async Task WaitUntil(Func<bool> pCondition)
        {
            // The condition is tested before the first yield, so one that already holds returns in
            // the same frame.
            while (!pCondition())
                await AsyncUtility.WaitForUpdate;
        }
        public static async Task WaitWhile(Func<bool> pCondition)
        {
            while (pCondition())
                await AsyncUtility.WaitForUpdate;
        }

        public static async Awaitable WhenAny( params Awaitable[] lAwaitables )
        {
            // Yields one frame before the first check, so this never completes in the frame it is
            // called from, even when an input is already done.
            await AsyncUtility.WaitForUpdate;
            while (true)
            {
                int length = lAwaitables.Length;
                for ( int i=0; i<length; i++ )
                    if (lAwaitables[i].IsCompleted)
                        return;
                await AsyncUtility.WaitForUpdate;
            }
        }
        public static async Awaitable WhenAll(params Awaitable[] lAwaitables)
        {
            await AsyncUtility.WaitForUpdate;
            while (true) {
                int length = lAwaitables.Length;
                for (int i = 0; i < length; i++)
                    if (!lAwaitables[i].IsCompleted)
                        break;
                    else if (i == length - 1)
                        return;
                await AsyncUtility.WaitForUpdate;
            }
        }

        public static async Task WaitForSecondsRealtimeOrCancel( float pTime, CancellationToken pCt )
        {
            if (!pCt.IsCancellationRequested)
                await Task.WhenAny(new[] { WaitUntilCancellationRequested(pCt), WaitForSecondsRealtime(pTime) });
        }

        public static async Task WaitUntilTrueAndMinimalSecondsRealtime(Func<bool> pCondition, float pTime)
        {
            // Ends only when both finish: with the condition true at 0.2 s and pTime 1, it
            // completes at 1 s; with the condition true at 3 s, it completes at 3 s.
            await Task.WhenAll(new[] { WaitUntil(pCondition), WaitForSecondsRealtime(pTime) });
        }
        #endregion

        #region Utilities

        public static async Awaitable<T> WaitAsyncOp<T>(this AsyncOperationHandle<T> pAsyncOperationHandle )
        {
            return await pAsyncOperationHandle.Task;
        }

        /// <summary>
        /// Runs the task without awaiting it; an exception it ends with is logged instead of lost.
        /// </summary>
        public static async void WrapErrors(this Task pTask)
        {
            try
            {
                await pTask;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        #endregion
    }
}
