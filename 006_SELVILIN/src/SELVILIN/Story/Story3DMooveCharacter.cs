/*
 * Story character with a movement controller that turns to face a dialog partner. DialogRotate
 * records the look target on the controller, and only when the controller is idle does it cancel
 * any running turn and wait for it to clear. It then rotates about the vertical axis if the angle
 * passes the threshold, with a duration argument that grows with the angle. StopDialogRotate
 * clears the target and cancels the turn.
 */
using System.Threading;
using System.Threading.Tasks;
using SELVILIN.Async;
using UnityEngine;

namespace SELVILIN.Story
{
    public abstract class Story3DMooveCharacter : StoryCharacter
    {
        /// <summary>
        /// A turn starts only when the angle to the target exceeds _angleRotateValue degrees. Each
        /// degree adds _rotateAngleSpeed to the duration, so 100 degrees gives 100 × 0.025 = 2.5.
        /// </summary>
        [Header("Dialog")]
        [SerializeField] protected float _angleRotateValue = 80;

        [SerializeField] protected float _rotateAngleSpeed = 0.025f;
        [SerializeField] protected BaseCharacterController _controller;
        public BaseCharacterController Controller => _controller;

        private CancellationTokenSource _dialogRotateCancel;

        public override Task WaitAnimatorIdle()
        {
            return _controller.WaitForIdle();
        }

        public virtual async void DialogRotate(Transform pLookAt)
        {
            Controller.LookTransform = pLookAt;
            if (Controller.IsIdle)
            {
                if (_dialogRotateCancel != null)
                {
                    _dialogRotateCancel.Cancel();
                    // Waits for the cancelled call to reach its own reset to null before starting
                    // a new turn.
                    await AsyncUtility.WaitUntil(() => _dialogRotateCancel == null);
                }

                Vector3 lTargetDir = pLookAt.position - transform.position;
                // Dropping the height difference keeps the turn about the vertical axis.
                lTargetDir.y = 0;

                float lAngle = Vector3.Angle(transform.forward, lTargetDir);
                if (lAngle > _angleRotateValue || lAngle < -_angleRotateValue)
                {
                    _dialogRotateCancel = new CancellationTokenSource();
                    await TransformAsync.RotationAsync(transform, Quaternion.LookRotation(lTargetDir, Vector3.up),
                        Mathf.Abs(lAngle)
                        * _rotateAngleSpeed, CancelAction.Cancel, _dialogRotateCancel.Token);
                }

                // Clearing the source releases any later call waiting on it above.
                _dialogRotateCancel = null;
            }
        }

        public virtual void StopDialogRotate()
        {
            Controller.LookTransform = null;
            _dialogRotateCancel?.Cancel();
        }
    }
}
