using System.Threading;
using System.Threading.Tasks;
using Unity.Cinemachine;
using UnityEngine;

namespace SELVILIN.Async
{
    public static class CinemachineAsync
    {
        /// <summary>
        /// Adds pValueToAdd to the lens field of view over pDuration seconds, shaped by pEase, then
        /// sets the exact target, as CameraAsync.ZoomOrthographicAsync does for the orthographic
        /// size. On cancel, Final jumps to the target, Initial restores the start and Stop keeps it.
        /// </summary>
        public static Task ZoomAsync(this CinemachineCamera pCamera, float pValueToAdd, float pDuration, AnimationCurve pEase, CancellationToken pCt = default, CancelAction pCancelAction = CancelAction.Stop)
        {
            float initialvalue = pCamera.Lens.FieldOfView;
            float finalvalue = initialvalue + pValueToAdd;
            return LerpAsync.RunAsync(t => pCamera.Lens.FieldOfView = t < 1f ? Mathf.LerpUnclamped(initialvalue, finalvalue, pEase.Evaluate(t)) : finalvalue, pDuration, pCancelAction, pCt);
        }
    }
}
