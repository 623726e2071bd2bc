/*
 * Player character driven by input. SetMoove cancels any agent move, picks walk or run from stick
 * magnitude and scales the stick into _moveValue; InternalMove moves the CharacterController when
 * the agent is off, or stops the agent once it has arrived. After the base step, FixedUpdate sets
 * animator playback speed from the movement state. Entered trigger volumes are forwarded to their
 * BaseTrigger, and Load binds a new animator and finds hand and look bones by name.
 */
using SELVILIN.Extensions;
using SELVILIN.Story;
using UnityEngine;

public class PlayerCharacterController : BaseCharacterController
{
    [SerializeField]
    private float _moveDirRunValue = 0.7f;
    [SerializeField]
    private float _moveSpeed = 2.0f;
    [SerializeField]
    private float _animatorRunningSpeed = 0.7f;
    [SerializeField]
    private bool _alignForwardDuringMove = true;
    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        if (_animator == null)
            return;
        if (IsWalking)
        {
            // Walking playback tracks actual speed: 0.6 m/s plays at 0.6, anything at or above 1
            // m/s plays at 1.
            _animator.speed = Mathf.Clamp01(_agent.enabled ? _agent.velocity.magnitude : _characterController.velocity.magnitude);
        }
        else if(IsRunning)
        {
            _animator.speed = _animatorRunningSpeed;
        }
        else if(_animator.speed != 1.0f)
        {
            _animator.speed = 1.0f;
        }
        
    }



    protected override bool OnTriggerEnter(Collider pOther)
    {
        // Terrain entries are consumed by the base and fire no trigger.
        if (base.OnTriggerEnter(pOther))
        { 
            return true;
        }
        if (pOther.TryGetComponent<BaseTrigger>(out BaseTrigger trigger))
        {
            trigger.Trigger(this);
        }
        return false;
    }


    protected override void InternalMove()
    {
        if (_agent.enabled)
        {
            if (_agent.hasPath && _agent.remainingDistance <= _agent.stoppingDistance)
            {
                StopAgent();
                return;
            }
        }
        else if (_moveValue.x != 0 || _moveValue.z != 0 || _moveValue.y > 0 || !_isGrounded)
        {
            _collisionFlags = _characterController.Move(_moveValue * Time.fixedDeltaTime);
        }
    }

    public void UpdateMooveDirection(Vector3 pMoove)
    {
        // Stick (0.5, 0, -1) with _moveSpeed 2 gives x 1 and z -2; y is left as the vertical
        // speed.
        _moveValue.x = _moveSpeed * pMoove.x;
        _moveValue.z = _moveSpeed * pMoove.z;
    }

    public void SetMoove(Vector3 pMoove)
    {
        if(!_isGrounded)
        {
            return;
        }
        // Any input cancels an agent-driven move before taking over.
        StopAgent();
        // Stick magnitude of _moveDirRunValue or more runs; a zero input keeps the last facing.
        IsRunning = new Vector3(pMoove.x, 0, pMoove.z).magnitude >= _moveDirRunValue;
        bool lMoving = pMoove.x != 0 || pMoove.z != 0;
        IsWalking = !_isRunning && lMoving;
        UpdateMooveDirection(pMoove);
        if(_alignForwardDuringMove && lMoving)
        {
            transform.forward = new Vector3(pMoove.x, 0,pMoove.z);
        }
    }

    public override void Jump()
    {
        // If an agent move was running, the jump input only stops it.
        if(StopAgent())
        {
            return;
        }
        base.Jump();
    }

    public void Load(Animator pAnimator, string pPrimaryHandName, string pSecondarayHandName, string PTargetTobeLooked)
    {
        _animator = pAnimator;
        // Requires an AnimationUtility among the children; the hand and look bones are searched by
        // name beneath it.
        AnimationUtility lAnim = GetComponentInChildren<AnimationUtility>();
        lAnim.Controller = this;
        _primaryHand = lAnim.transform.FindChildRecursivelyByName(pPrimaryHandName);
        _secondaryHand = lAnim.transform.FindChildRecursivelyByName(pSecondarayHandName);
        TargetToBeLooked = lAnim.transform.FindChildRecursivelyByName(PTargetTobeLooked);
    }
}
