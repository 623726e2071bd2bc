/*
 * Base for characters that move either through a NavMeshAgent or by their own motion, keeping
 * animator flags in step. FixedUpdate calls UpdateIsGrounded and then InternalMove, both supplied
 * by subclasses. AgentEnabled switches the agent and the NavMeshObstacle in opposite directions,
 * and leaving the ground turns the agent off. Navigation helpers set a destination and await,
 * frame by frame, for a path to appear and then clear; animation helpers wrap AnimatorAsync waits
 * on _currentLayerIndex.
 */
using SELVILIN.Async;
using SELVILIN.Extensions;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.AI;

public abstract class GroundedLivingController : MonoBehaviour
{
    /// <summary>
    /// Selects the footstep sound in PlayFootStep overrides.
    /// </summary>
    public enum GroundType
    { 
        None,
        Grass,
        Sand,
        Dirt,
        Water,
        Wood,
        Metal,
    }
    [Header("Animation ref")]
    [SerializeField]
    protected Animator _animator;
    [Header("Agent ref")]
    [SerializeField]
    protected NavMeshAgent _agent;
    [SerializeField]
    protected NavMeshObstacle _navMeshObstacle;

    [Header("Speed ref")]
    [SerializeField]
    protected float _fallSpeed = 4.0f;
    [SerializeField]
    protected float _agentWalkSpeed = 4.0f;
    [SerializeField]
    protected float _agentRunSpeed = 8.0f;
    /// <summary>
    /// Extra margin beyond the stopping distance that a destination must exceed before the agent is
    /// started.
    /// </summary>
    [SerializeField]
    protected float _agentStartDistance = 0.1f;


    private static readonly int ANIMATOR_IS_RUNNING = Animator.StringToHash("IsRunning");
    private static readonly int ANIMATOR_IS_WALKING = Animator.StringToHash("IsWalking");
    private static readonly int ANIMATOR_IS_GROUNDED = Animator.StringToHash("IsGrounded");
    private static readonly int ANIMATOR_IS_DEAD = Animator.StringToHash("IsDying");
    private static readonly int ANIMATOR_DYING = Animator.StringToHash("Dying");
    private static readonly int ANIMATOR_IDLE = Animator.StringToHash("Idle");
    private static readonly int ANIMATOR_MELEE_ATTACK = Animator.StringToHash("MeleeAttack");
    private static readonly int ANIMATOR_ATTACK = Animator.StringToHash("Attack");
    protected bool _isRunning;
    protected bool _isWalking;
    protected bool _isGrounded = true;
    /// <summary>
    /// Animator layer used by IsIdle and the wait helpers; 0 unless Draw has switched to an item
    /// layer.
    /// </summary>
    protected int _currentLayerIndex;

    /// <summary>
    /// x and z come from input; y is the vertical speed, -_fallSpeed normally and _jumpPower during
    /// a jump.
    /// </summary>
    protected Vector3 _moveValue = Vector3.zero;
    public Animator Animator => _animator;

    public bool IsRunning 
    { 
        get { return _isRunning; }
        // Pushes the animator bool and raises MoveChanged on every assignment, even when the value
        // is unchanged.
        protected set 
        {
            
            _isRunning = value;
            _animator.SetBool(ANIMATOR_IS_RUNNING, _isRunning);
            MoveChanged?.Invoke();
        }
    }
    public bool IsWalking
    {
        get { return _isWalking; }
        protected set 
        { 
            _isWalking = value;
            _animator.SetBool(ANIMATOR_IS_WALKING, _isWalking);
            MoveChanged?.Invoke();
        }
    }

    public bool IsGrounded 
    {
        get 
        { 
            return _isGrounded; 
        }
        protected set
        {
            // Acts only on a real change: leaving the ground turns the agent off without
            // re-enabling the obstacle, and landing enables the obstacle without touching the
            // agent.
            if(value != _isGrounded)
            {
                _animator.SetBool(ANIMATOR_IS_GROUNDED, value);
                _isGrounded = value;
                if (!value)
                {
                    _agent.enabled = false;
                }
                else
                {
                    _navMeshObstacle.enabled = true;
                }
            }
        }
    }
        
    public int AgentAreaMask => _agent.areaMask;

    public Terrain ActualTerrain { get; private set; } = null;

    public GroundType Ground;

    public SELVILIN.Extensions.CustomDelegate.VoidDelegate MoveChanged;

    /// <summary>
    /// Compares the current state on the active layer, so while an item is drawn it checks that
    /// layer's Idle.
    /// </summary>
    public bool IsIdle => _animator.GetCurrentAnimatorStateInfo(_currentLayerIndex).shortNameHash == ANIMATOR_IDLE;


    protected virtual void Start()
    {
        // Default downward speed used whenever no jump is in progress.
        _moveValue.y = -_fallSpeed;
    }


    protected virtual void FixedUpdate()
    {
        // Grounded state is refreshed first so InternalMove acts on this step's contact.
        UpdateIsGrounded();
        InternalMove();
    }

    protected abstract void InternalMove();

    protected abstract void UpdateIsGrounded();

    protected virtual bool OnTriggerEnter(Collider pOther)
    {
        // Returns true when a Terrain was entered so overrides can skip further handling.
        if(pOther.TryGetComponent<Terrain>(out Terrain terrain))
        {
            ActualTerrain = terrain;
            return true;
        }
        return false;
    }

    protected bool AgentEnabled
    { 
        get { return _agent.enabled; }
        set
        {
            // One of the pair is turned off before the other is turned on, so they are never
            // enabled together through this setter.
            if(value)
            {
                _navMeshObstacle.enabled = false;
                _agent.enabled = true;
            }
            else
            {
                _agent.enabled = false;
                _navMeshObstacle.enabled = true;
            }
        }
    }

    protected void StopMoove()
    {
        IsRunning = false;
        IsWalking = false;
        _animator.speed = 1.0f;
    }

    protected void UpdateRun(bool pRun)
    {
        IsRunning = pRun;
        IsWalking = !pRun;
        // Speed follows the new walk flag: pRun false gives _agentWalkSpeed, true gives
        // _agentRunSpeed.
        _agent.speed = _isWalking ? _agentWalkSpeed : _agentRunSpeed;
    }

    public virtual bool SetAgentDestination(Vector3 pDestination, bool pRun = false)
    {
        if (!_isGrounded)
        {
            return false;
        }
        // With stopping distance 1 and start distance 0.1, a point 1.05 away returns false and
        // changes nothing, while 1.2 starts the agent.
        if ((pDestination - transform.position).magnitude > _agent.stoppingDistance + _agentStartDistance)
        {
            AgentEnabled = true;
            UpdateRun(pRun);
            _agent.destination = pDestination;
            return true;
        }
        return false;
    }

    public async Task WaitGoToDestination(Vector3 pDestination, bool pRun = false)
    {
        if (SetAgentDestination(pDestination, pRun))
        {
            // First waits for the path to be computed, then for it to clear, which happens when
            // InternalMove's StopAgent resets it on arrival.
            while (!_agent.hasPath)
            {
                await Awaitable.NextFrameAsync();
            }
            while (_agent.hasPath)
            {
                await Awaitable.NextFrameAsync();
            }
        } 
    }

    /// <summary>
    /// Returns whether the agent was active, which callers use to tell whether a navigation was
    /// interrupted.
    /// </summary>
    public bool StopAgent()
    {
        if (_agent.enabled)
        {
            _agent.ResetPath();
            AgentEnabled = false;
            StopMoove();
            return true;
        }
        return false;
    }

    public async Task MoveToAgent(float pDistanceOffset, Vector3 pTargetPosition, bool pRun)
    {
        // Stops short of the target along the line from the character: self at origin, target
        // (5,0,0), offset 1, radius 0.5 gives (3.5,0,0).
        Vector3 lDestination = pTargetPosition - (pDistanceOffset + _agent.radius) * (pTargetPosition - transform.position).normalized;
        await WaitGoToDestination(lDestination, pRun);
        // After arriving, faces the target with the vertical component removed.
        Vector3 lForward = (pTargetPosition - transform.position).normalized;
        lForward.y = 0;
        transform.forward = lForward;
    }

    public async Task MoveAndSetRotation(Transform pTrans, bool pRun = false)
    {
        await WaitGoToDestination(pTrans.position, pRun);
        // Snaps to the transform's facing once the destination is reached; MoveAndSetRotationAsync
        // rotates over pDuration instead.
        transform.forward = pTrans.forward;
    }
    public async Task MoveAndSetRotationAsync(Transform pTrans, bool pRun, float pDuration)
    {
        await WaitGoToDestination(pTrans.position, pRun);
        await SELVILIN.Async.TransformAsync.RotationAsync(transform, pTrans, pDuration);
    }

    public virtual void Die()
    {
        _animator.SetBool(ANIMATOR_IS_DEAD, true);
    }

    /// <summary>
    /// Unlike Die, waits on layer 0 until the Dying state completes.
    /// </summary>
    public async Task WaitDie()
    {
        _animator.SetBool(ANIMATOR_IS_DEAD, true);
        await _animator.WaitForAnimationCompletion(ANIMATOR_DYING, 0);
    }

    public abstract void PlayFootStep();

    public bool IsAtPosition(Vector3 pWorldPos)
    {
        // Strictly inside the stopping distance counts as arrived.
        return (transform.position - pWorldPos).magnitude < _agent.stoppingDistance;
    }
    
    /// <summary>
    /// These overloads forward by argument type to SetBool, SetTrigger, SetInteger and SetFloat
    /// with the string name.
    /// </summary>
    public void SetAnimationParameter(string pParameterName, bool pValue)
    {
        _animator.SetBool(pParameterName, pValue);
    }

    public void SetAnimationParameter(string pParameterName)
    {
        _animator.SetTrigger(pParameterName);
    }

    public void SetAnimationParameter(string pParameterName, int pValue)
    {
        _animator.SetInteger(pParameterName, pValue);
    }

    public void SetAnimationParameter(string pParameterName, float pValue)
    {
        _animator.SetFloat(pParameterName, pValue);
    }
    public Task WaitForIdle()
    {
        return WaitAnimatorTransition(ANIMATOR_IDLE);
    }
    /// <summary>
    /// Waits for Idle first so an ongoing animation finishes before the character walks.
    /// </summary>
    public async Task WaitForIdleAndGoToDestination(Vector3 pDestination, bool pRun)
    {
        await WaitAnimatorTransition(ANIMATOR_IDLE);
        await WaitGoToDestination(pDestination, pRun);
    }
    public Task WaitForAnimation(int pStateHash)
    {
        return AnimatorAsync.WaitForAnimation(_animator, pStateHash, _currentLayerIndex);
    }
    public Task WaitAnimatorTransition(int pFinalStateHash)
    {
        return AnimatorAsync.WaitAnimatorTransition(_animator, pFinalStateHash, _currentLayerIndex);
    }

    public Task WaitAnimatorTransition(string pFinalStateName)
    {
        return AnimatorAsync.WaitAnimatorTransition(_animator, pFinalStateName, _currentLayerIndex);
    }

    public async Task MeleeAttack()
    {
        // Trigger and awaited state differ: Attack fires the transition, MeleeAttack is the state
        // waited on the current layer.
        _animator.SetTrigger(ANIMATOR_ATTACK);
        await WaitForAnimation(ANIMATOR_MELEE_ATTACK);
    }
}
