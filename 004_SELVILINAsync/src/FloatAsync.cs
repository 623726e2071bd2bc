/*
 * Wraps a float that changes in timed steps: IncrementAsync adds an equal share of the total, then
 * waits an equal share of the duration, repeating for the given count. The cancellable overloads
 * catch the cancellation and let OnCancel pick the value left behind. Implicit conversions and
 * arithmetic operators let the object stand in for a plain float.
 */
using UnityEngine;
using System;
using System.Threading.Tasks;
using System.Threading;

namespace SELVILIN.Async
{
    [Serializable]
    public class FloatAsync
    {
        public float value;
        public CancelAction OnCancel = CancelAction.Final;

        public async Task IncrementAsync(float pAdd, float pDuration, int pIteration)
        {
            // The add lands before each wait: add 10, duration 2, iteration 4 adds 2.5 at 0 s, 0.5
            // s, 1 s and 1.5 s, then returns at 2 s; with iteration 0 nothing changes.
            float toadd = pAdd / pIteration;
            float durationstep = pDuration / pIteration;

            for (int i = 0; i < pIteration; i++)
            {
                value += toadd;
                await Awaitable.WaitForSecondsAsync(durationstep);
            }
        }

        public async Task DelayedIncrementAsync(float pDelay, float pAdd, float pDuration, int pIteration)
        {
            await AsyncUtility.WaitForSeconds(pDelay);
            await IncrementAsync(pAdd, pDuration, pIteration);
        }

        public async Task DelayedIncrementAsync(float delay, float add, float duration, int iteration, CancellationToken ct)
        {
            await AsyncUtility.WaitForSecondsOrCancel(delay, ct);
            try
            {
                ct.ThrowIfCancellationRequested();
                await IncrementAsync(add, duration, iteration,ct);
            }
            catch
            {
                if(OnCancel == CancelAction.Final)
                    value += add;
            }
        }

        public async Task IncrementAsync(float add, float duration, int iteration, CancellationToken ct)
        {
            float initial = value;
            try
            {
                float toadd = add / iteration;
                float durationstep = duration / iteration;

                for (int i = 0; i < iteration; i++)
                {
                    ct.ThrowIfCancellationRequested();
                    value += toadd;
                    await AsyncUtility.WaitForSecondsOrCancel(durationstep, ct);
                }
            }
            catch
            {
                if (OnCancel == CancelAction.Final)
                    value = initial+add;
                else if (OnCancel == CancelAction.Initial)
                    value = initial;
            }
        }

        public override string ToString()
        {
            return value.ToString();
        }
        public static implicit operator FloatAsync(int v)
        {
            FloatAsync tAF = new FloatAsync();
            tAF.value = v;
            return tAF;
        }
        public static implicit operator FloatAsync(float v)
        {
            FloatAsync tAF = new FloatAsync();
            tAF.value = v;
            return tAF;
        }
        public static implicit operator float(FloatAsync af) => af.value;
        public static implicit operator int(FloatAsync af) => (int)af.value;
        /// <summary>
        /// Returns a float, so assigning the result back to a FloatAsync builds a new instance with
        /// the default OnCancel.
        /// </summary>
        public static float operator +(FloatAsync af, float f) => af.value + f;
        public static float operator -(FloatAsync af, float f) => af.value - f;
        public static float operator *(FloatAsync af, float f) => af.value * f;
        public static float operator /(FloatAsync af, float f) => af.value / f;
    }
}
