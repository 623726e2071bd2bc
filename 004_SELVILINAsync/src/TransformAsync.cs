using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace SELVILIN.Async
{
    public static class TransformAsync
    {
        /// <summary>
        /// Turns pTrans to the rotation of pTarget over pDuration seconds, one step per frame.
        /// </summary>
        public static Task RotationAsync(this Transform pTrans, Transform pTarget, float pDuration)
            => pTrans.RotationAsync(pTarget.rotation, pDuration, CancelAction.Final, CancellationToken.None);

        /// <summary>
        /// Turns pTrans to pTarget over pDuration seconds. On cancel, Final sets pTarget, Initial
        /// restores the start rotation and Stop keeps the rotation reached.
        /// </summary>
        public static Task RotationAsync(this Transform pTrans, Quaternion pTarget, float pDuration, CancelAction pCancelAction, CancellationToken pCt)
        {
            Quaternion initial = pTrans.rotation;
            return LerpAsync.RunAsync(t => pTrans.rotation = Quaternion.Slerp(initial, pTarget, t), pDuration, pCancelAction, pCt);
        }

        /// <summary>
        /// Moves the Euler angles (local for Space.Self) straight towards pTargetEuler, so the turn
        /// takes the way the numbers give: 90 to -90 passes through 0.
        /// </summary>
        public static Task RotationLerpAsync(this Transform pTrans, Vector3 pTargetEuler, Space pSpace = Space.Self, float pDuration = 1f)
        {
            Vector3 initial = pSpace == Space.Self ? pTrans.localEulerAngles : pTrans.eulerAngles;
            return LerpAsync.RunAsync(t =>
            {
                if (pSpace == Space.Self)
                    pTrans.localEulerAngles = Vector3.Lerp(initial, pTargetEuler, t);
                else
                    pTrans.eulerAngles = Vector3.Lerp(initial, pTargetEuler, t);
            }, pDuration, CancelAction.Final, CancellationToken.None);
        }

        /// <summary>
        /// Scales from pFromScale to pToScale while moving the local position to pToLocalPos. On
        /// cancel, Final sets both ends, Initial the start values and Stop keeps them as reached.
        /// </summary>
        public static Task ScaleAndTranslateLocalAsync(this Transform pTrans, Vector3 pFromScale, Vector3 pToScale, Vector3 pToLocalPos, float pDuration, CancellationToken pCt, CancelAction pCancelAction = CancelAction.Stop)
        {
            Vector3 initialPos = pTrans.localPosition;
            return LerpAsync.RunAsync(t =>
            {
                pTrans.localScale = Vector3.Lerp(pFromScale, pToScale, t);
                pTrans.localPosition = Vector3.Lerp(initialPos, pToLocalPos, t);
            }, pDuration, pCancelAction, pCt);
        }

        /// <summary>
        /// Scales x and y from pFrom to pTo over pDuration seconds (z is kept); ends on pTo.
        /// </summary>
        public static Task ScaleAsync(this Transform pTrans, Vector2 pFrom, Vector2 pTo, float pDuration = 0.25f)
        {
            float z = pTrans.localScale.z;
            return LerpAsync.RunAsync(t => pTrans.localScale = new Vector3(Mathf.Lerp(pFrom.x, pTo.x, t), Mathf.Lerp(pFrom.y, pTo.y, t), z), pDuration, CancelAction.Final, CancellationToken.None);
        }
    }
}
