/*
 * Moves an AI character across the navmesh toward a moving target. Follow turns the agent on,
 * swaps its stopping distance for _followDistance and starts UpdateFollow, an async loop that
 * re-targets the agent every half second and parks while _followPending is set. Each fixed step
 * the base calls InternalMove, which runs UpdateFollowPosition while a follow is active; that
 * method picks walk or run from the distance, or halts the agent once it is close. Cancelling
 * _followCancel ends the loop, which stops the agent, restores the stopping distance and nulls the
 * token that a waiting Follow polls for.
 */
using System.Threading;
using SELVILIN.Async;
using UnityEngine;

public class AICharacterController : BaseCharacterController
{
    [SerializeField]
    private float _followDistance = 1.0f;
    [SerializeField]
    private float _followRunDistance = 3.0f;

    private Transform _toFollow;
    private CancellationTokenSource _followCancel;
    private float _lastStoppingDistance;
    private bool _followPending;
    private float _followActualDistance;

    protected async void UpdateFollow()
    {
        // Cancellation is only checked between iterations, so the loop exits up to half a second
        // (or a parked period) after Cancel.
        while(!_followCancel.IsCancellationRequested)
        {
            _agent.destination = _toFollow.position;
            await Awaitable.WaitForSecondsAsync(0.5f);
            // Parked while the target is within stopping distance; UpdateFollowPosition clears the
            // flag when the target moves away, and StopFollow or Follow clear it so the loop can
            // reach its exit.
            while (_followPending)
            {
                await Awaitable.NextFrameAsync();
            }
        }
        // Setting _followCancel to null last of the teardown is the signal a pending Follow waits
        // on before installing its own token.
        StopAgent();
        _toFollow = null;
        _followCancel = null;
        _agent.stoppingDistance = _lastStoppingDistance;
    }

    protected override void InternalMove()
    {
        if (_agent.enabled)
        {
            // While following, the arrival check below is skipped, so the agent keeps its path
            // until UpdateFollowPosition decides to halt.
            if(_followCancel != null)
            {
                UpdateFollowPosition();
                return;
            }
            if (_agent.hasPath && _agent.remainingDistance <= _agent.stoppingDistance)
            {
                StopAgent();
                return;
            }
        }
        else if(_moveValue.x != 0 || _moveValue.z != 0 || _moveValue.y > 0 || !_isGrounded)
        {
            // Agent off: move by _moveValue only when there is horizontal input, an upward jump
            // speed or the character is airborne.
            _collisionFlags = _characterController.Move(_moveValue * Time.fixedDeltaTime);
        }
    }

    private void UpdateFollowPosition()
    {
        // With _followDistance 1 and _followRunDistance 3: a distance of 2.5 walks, 4 runs, 0.8
        // halts.
        _followActualDistance = Vector3.Distance(_toFollow.position, transform.position);
        if (_followActualDistance > _agent.stoppingDistance)
        {
            _followPending = false;
            UpdateRun(_followActualDistance >= _followRunDistance);
        }
        else if(_agent.hasPath && !_followPending)
        {
            // Guarded by !_followPending so the halt runs once per approach rather than every
            // fixed step.
            _followPending = true;
            IsRunning = false;
            IsWalking = false;
            _agent.ResetPath();
            _animator.speed = 1.0f;
            _agent.velocity = Vector3.zero;
        }
    }

    public async void Follow(Transform pTarget)
    {
        if (_followCancel != null)
        {
            if (pTarget == _toFollow)
            {
                return;
            }
            // The old loop may be parked on the old target; it is released as StopFollow does.
            _followPending = false;
            if (!_followCancel.IsCancellationRequested)
            {
                _followCancel.Cancel();
            }
            // Waits until the old loop has finished its teardown, which also restores the old
            // stopping distance before it is saved again below.
            await SELVILIN.Async.AsyncUtility.WaitUntil(() => { return _followCancel == null; });
            _followCancel = new CancellationTokenSource();
        }
        else
        {
            _followCancel = new CancellationTokenSource();
        }
        AgentEnabled = true;
        _lastStoppingDistance = _agent.stoppingDistance;
        _agent.stoppingDistance = _followDistance;
        _toFollow = pTarget;
        // Sets walk or run right away so the animation starts before the loop's first destination
        // update.
        UpdateFollowPosition();
        UpdateFollow();
    }
    public void StopFollow()
    {
        // Releases a parked loop; the actual stop and cleanup happen later inside UpdateFollow.
        _followPending = false;
        _followCancel.Cancel();
    }
}
