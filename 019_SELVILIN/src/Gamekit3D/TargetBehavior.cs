using UnityEngine;

namespace Gamekit3D
{
    /// <summary>
    /// Tracks a target through a scanner and registers as a follower of the target's distributor.
    /// </summary>
    [DefaultExecutionOrder(100)]
    public class TargetBehavior : MonoBehaviour
    {
        [Tooltip("Time in seconde before the Chomper stop pursuing the player when the player is out of sight")]
        public float timeToStopPursuit; //after losing sight of players, how much we wait before giving up

        [SerializeField] private Transform _targetTransform;
        [SerializeField] private TargetScanner _playerScanner;

        protected float _timerSinceLostTarget; //time since player is lost.
        protected TargetDistributor.TargetFollower _followerInstance;

        /// <summary>
        /// This can be true while _followerInstance is still null, when no distributor was found.
        /// Hence the null checks on the follower.
        /// </summary>
        private bool _haveTarget;

        public TargetDistributor.TargetFollower followerData => _followerInstance;


        protected void OnDisable()
        {
            //if we have a target, signal the distributor it is lost.
            _followerInstance?.distributor.UnregisterFollower(_followerInstance);
        }

        /// <summary>
        /// Update the attack manager if we get into/out of sight of the target
        /// </summary>
        public void FindTarget(bool pUseHeightDifference = true)
        {
            // Call once per frame. The lost-target timer adds Time.deltaTime on each call.
            bool hasTarget = _playerScanner.Detect(transform, _targetTransform, pUseHeightDifference);
            Debug.Log($"FindTarget {hasTarget}");
            // if we don't have a target, so if either we had a target and now don't have one;
            // or we didnt have one and now do
            // start/stop pursuit appropriately
            if (!_haveTarget)
            {
                // we have a target but didn't before, register and start pursuit timer
                if (hasTarget)
                {
                    _haveTarget = true;
                    // The search includes the target object itself and its active children.
                    var tracker = _targetTransform.GetComponentInChildren<TargetDistributor>();

                    if (tracker != null)
                        _followerInstance = tracker.RegisterNewFollower();
                }
            }
            else if (!hasTarget)
            {
                // Counts only frames where the target is not detected. It is reset once the target
                // is seen again.
                _timerSinceLostTarget += Time.deltaTime;

                if (_timerSinceLostTarget >= timeToStopPursuit)
                {
                    // Pursuit stops only once the delay has passed and the target is also beyond
                    // the detection radius. Squared lengths are compared, so a radius of 5 means
                    // 25, and height is included. An unseen target inside the radius keeps the
                    // pursuit going.
                    if ((_targetTransform.position - transform.position).sqrMagnitude >
                        _playerScanner.DetectionRadius * _playerScanner.DetectionRadius)
                    {
                        _followerInstance?.distributor.UnregisterFollower(_followerInstance);
                        _haveTarget = false;
                    }
                }
            }
            else
            {
                if (hasTarget != _haveTarget)
                {
                    //we have target while we thought we didn't. got to be careful and signal the distributor first in case we switched distributors.
                    _followerInstance?.distributor.UnregisterFollower(_followerInstance);

                    _haveTarget = hasTarget;
                    var tracker = _targetTransform.GetComponentInChildren<TargetDistributor>();

                    if (tracker != null)
                        _followerInstance = tracker.RegisterNewFollower();
                }

                //didn't loose the player, reset the timer
                _timerSinceLostTarget = 0.0f;
            }
        }

        // Start chasing the player.
      public   void StartPursuit()
        {
            // Without a registered follower, pursuit is a no-op.
            if (_followerInstance != null)
            {
                _followerInstance.requireSlot = true;
                RequestTargetPosition(); // there is no point waiting until the attack actually happen to update the destination: if it's the case then we're already too late
            }
        }

        // Stop chasing the player.
       public void StopPursuit()
        {
            if (_followerInstance != null)
            {
                _followerInstance.requireSlot = false;
            }
        }


        /// <summary>
        /// Request a new position next to the target for this follower
        /// </summary>
        public void RequestTargetPosition()
        {
            //we always do a request on next point on attacking update, as it is cheap and path can change quite quickly.
            var diff = (transform.position - _targetTransform.position);
            // The offset is horizontal only, so the point keeps the target's height.
            diff.y = 0.0f;

            // The point lies 0.9 units from the target, toward this object. Self at (3,2,4) and
            // target at the origin give (0.54,0,0.72). With no horizontal offset, the point is the
            // target position itself. This requires a follower, which StartPursuit checks.
            _followerInstance.requiredPoint = _targetTransform.position + diff.normalized * 0.9f;
        }


        /// <summary>
        /// Drop the current target and stop the pursuit
        /// </summary>
      public  void WalkBackToBase()
        {
            // The follower reference is kept, so StopPursuit still clears requireSlot on the
            // unregistered instance.
            _followerInstance?.distributor.UnregisterFollower(_followerInstance);
            _haveTarget = false;
            StopPursuit();
        }
    }
}
