using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

namespace SELVILIN.Async
{
    public static class ScrollbarAsync
    {
        /// <summary>
        /// Brings the scrollbar to its end (value 0, where the newest line is) in pStepCount equal steps, one per
        /// fixed update, after pDelay seconds of real time (the time the new content needs to lay out).
        /// </summary>
        public static async Task UpdateScrollBarValueToEnd(this Scrollbar pScrollbar, float pStepCount, float pDelay = 0f)
        {
            if (pDelay > 0f)
                await AsyncUtility.WaitForSecondsRealtime(pDelay);
            float lStep = pScrollbar.value / Mathf.Max(1f, pStepCount);
            while (pScrollbar != null && pScrollbar.value > 0f)
            {
                pScrollbar.value = Mathf.Max(0f, pScrollbar.value - lStep);
                await AsyncUtility.WaitForFixedUpdate;
            }
        }
    }
}
