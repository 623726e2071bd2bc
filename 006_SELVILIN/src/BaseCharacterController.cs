/*
 * Character layer built on a CharacterController, adding look-at IK blending, held items with draw
 * and undraw animation layers, kicks, footstep sounds and pushing of rigidbodies. Assigning
 * LookTransform runs ChangeLookAt, which cancels any running blend, waits for it to clear
 * _lookAtCancel, then lerps either the IK weight or the look point once per fixed step over
 * _lookAtBlendTime. UpdateLook pushes the current weight and point into the Animator.
 * ChangeHandedItem undraws the current item if drawn, stores the new one by hand, then optionally
 * draws, which moves the animator from the base layer onto the item's layer.
 */
using SELVILIN.Async;
using SELVILIN.Extensions;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
public abstract class BaseCharacterController : JumpingLivingController
{
    [SerializeField]
    protected CharacterController _characterController;
    [SerializeField]
    protected Transform _primaryHand;
    [SerializeField]
    protected Transform _secondaryHand;
    /// <summary>
    /// Per-part weights passed to SetLookAtWeight; only Weight is blended at runtime, the others
    /// stay as configured.
    /// </summary>
    [System.Serializable]
    private struct LookAtWeight
    { 
        public float Weight;
        public float BodyWeight;
        public float HeadWeight;
        public float EyesWeight;
        public float ClampWeight;
    }

    [SerializeField]
    private LookAtWeight _lookAtWeight = new LookAtWeight() { Weight = 1.0f, BodyWeight = 0.4f, HeadWeight = 0.8f, EyesWeight = 1.0f, ClampWeight = 0.5f };
    [SerializeField]
    private float _lookAtBlendTime = 1.0f;
    
    [field:SerializeField]
    public Transform TargetToBeLooked { get; protected set; }
    /// <summary>
    /// The setter ignores the current value; otherwise the backing field changes inside
    /// ChangeLookAt, which for a null value happens only after the fade-out finishes.
    /// </summary>
    public Transform LookTransform
    { 
        get { return _lookTransform; }
        set { if(_lookTransform != value) ChangeLookAt(value); }
    }

    private static readonly int ANIMATOR_IS_DRAW = Animator.StringToHash("IsDraw");
    private static readonly int ANIMATOR_DRAW = Animator.StringToHash("Draw");
    private static readonly int ANIMATOR_UNDRAW = Animator.StringToHash("UnDraw");
    private static readonly int ANIMATOR_KICK = Animator.StringToHash("FrontKick");
    private static readonly int ANIMATOR_KICK_TRIGGER = Animator.StringToHash("Kick");

    /// <summary>
    /// All four layer constants are 1, so Draw selects animator layer 1 whichever animation type is
    /// set.
    /// </summary>
    private static readonly int ANIMATOR_ONE_HANDED_LAYER_INDEX = 1;
    private static readonly int ANIMATOR_NO_HANDED_LAYER_INDEX = 1;
    private static readonly int ANIMATOR_SPEAR_LAYER_INDEX = 1;
    private static readonly int ANIMATOR_BOW_LAYER_INDEX = 1;

    /// <summary>
    /// Result of the last CharacterController.Move in a subclass's InternalMove, read by
    /// OnControllerColliderHit.
    /// </summary>
    protected CollisionFlags _collisionFlags;

    protected bool _isDraw;
    /// <summary>
    /// Set by SetItemHanded from the latest item and read by Draw to pick the layer.
    /// </summary>
    private SELVILIN.Extensions.HandedAnimationType _handedAnimationType;

    private Transform _lookTransform;
    private Vector3 _lookTarget;
    /// <summary>
    /// Non-null while a look blend runs; ChangeLookAt nulls it on completion, which is what a newer
    /// call waits for.
    /// </summary>
    private CancellationTokenSource _lookAtCancel;

    public SELVILIN.CharacterHandedItem PrimaryHanded { get; private set; }
    public SELVILIN.CharacterHandedItem SecondaryHanded { get; private set; }

    private void OnDrawGizmosSelected()
    {
        // Red line marks the character's position; yellow joins the look source to the look
        // transform, or a small box shows that no target is set.
        if(TargetToBeLooked != null)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawLine(transform.position + new Vector3(0, 0.2f, 0) , transform.position + Vector3.down * 0.5f);
            Gizmos.color = Color.yellow;
            if(_lookTransform != null)
            {
                Gizmos.DrawLine(TargetToBeLooked.position + transform.forward * 0.2f, _lookTransform.position);
            }
            else
            {
                Gizmos.DrawCube(TargetToBeLooked.position + transform.forward * 0.2f, new Vector3(0.1f, 0.1f, 0.3f));
            }
            
        }
    }

    private void Awake()
    {
        // _moveValue is still zero here, because Start sets its fall speed later.
        _characterController.Move(_moveValue);
    }
    protected override void Start()
    {
        base.Start();
    }

    private void OnControllerColliderHit(ControllerColliderHit hit)
    {
        Rigidbody body = hit.collider.attachedRigidbody;
        // Only an exact CollidedBelow result skips the push, so objects the character merely
        // stands on are left alone.
        if (_collisionFlags == CollisionFlags.CollidedBelow)
            return;
        if (body == null || body.isKinematic)
            return;
        // Impulse is a tenth of the controller velocity applied at the contact point, e.g. 3 m/s
        // gives 0.3.
        body.AddForceAtPosition(_characterController.velocity * 0.1f, hit.point, ForceMode.Impulse);
    }

    protected override void UpdateIsGrounded() 
    {
        IsGrounded = _characterController.isGrounded;
    }

    private async Task BlendLookAtWeight(float pFinalWeight, float ptime)
    {
        // Step count is time over fixed step, e.g. 1.0 / 0.02 = 50 fixed updates; a fractional
        // count runs its whole steps and the line after the loop snaps to the final value, also
        // after a cancel.
        float lIteration = ptime / Time.fixedDeltaTime;
        float lItinitialValue = _lookAtWeight.Weight;
        for (int i = 1; i <= lIteration; i++)
        {
            if (_lookAtCancel.IsCancellationRequested)
            {
                break;
            }
            // Step i sets the weight i/50 of the way from the starting value, reaching the final
            // value on step 50.
            _lookAtWeight.Weight = Mathf.LerpUnclamped(lItinitialValue, pFinalWeight, i / lIteration);
            await Awaitable.FixedUpdateAsync();
        }
        _lookAtWeight.Weight = pFinalWeight;
    }

    private async Task BlendLookAtTarget(Vector3 pFinalTarget, float ptime)
    {
        // Same stepping as BlendLookAtWeight, but it targets the position captured when the blend
        // starts; the look point does not follow the transform afterwards.
        float lIteration = ptime / Time.fixedDeltaTime;
        Vector3 lItinitialValue = _lookTarget;
        for (int i = 1; i <= lIteration; i++)
        {
            if (_lookAtCancel.IsCancellationRequested)
            {
                break;
            }
            _lookTarget = Vector3.LerpUnclamped(lItinitialValue, pFinalTarget, i / lIteration);
            await Awaitable.FixedUpdateAsync();
        }
        _lookTarget = pFinalTarget;
    }

    private async void ChangeLookAt(Transform pNewValue)
    {
        if(_lookAtCancel != null)
        {
            _lookAtCancel.Cancel();
            // A previous blend stops at its next step and sets its final value before nulling the
            // token this waits for.
            await AsyncUtility.WaitUntil(() => { return _lookAtCancel == null; });
        }
        _lookAtCancel = new CancellationTokenSource();
        // Acquiring a target: jump the look point straight onto it and fade the IK weight in from
        // its current value.
        if (_lookTransform == null)
        {
            _lookTransform = pNewValue;
            _lookTarget = pNewValue.position;
            await BlendLookAtWeight(1.0f, _lookAtBlendTime);
        }
        else if(pNewValue == null)
        {
            await BlendLookAtWeight(0, _lookAtBlendTime);
            _lookTarget = new Vector3();
            _lookTransform = pNewValue;
        }
        else
        {
            _lookTransform = pNewValue;
            await BlendLookAtTarget(_lookTransform.position, _lookAtBlendTime);
        }
        _lookAtCancel = null; 
    }

    private void SetItemHanded(SELVILIN.CharacterHandedItem pNewHandedItem)
    {
        switch (pNewHandedItem.HandedType)
        {
            case HandedType.Primary:
                PrimaryHanded = pNewHandedItem;
                break;
            case HandedType.Secondary:
                SecondaryHanded = pNewHandedItem;
                break;
            case HandedType.Both:
                // Both conditional branches end with SecondaryHanded null, so a two-handed item
                // always empties the secondary slot.
                SecondaryHanded = (SecondaryHanded != null) ? null : SecondaryHanded;
                PrimaryHanded = pNewHandedItem;
                break;
        }
        // The animation type comes from the latest item whichever slot it went into.
        _handedAnimationType = pNewHandedItem.AnimationType;
    }

    public void InstantiedHandedItem()
    { 
        // Spawns each held item under its hand bone; empty slots are skipped.
        PrimaryHanded?.Item.Spawn(_primaryHand);
        SecondaryHanded?.Item.Spawn(_secondaryHand);
    }

    public void DestroyHandedItem()
    {
        // Only items with a live instance are destroyed, so repeated calls do nothing.
        if (PrimaryHanded != null && PrimaryHanded.Item.Instance != null)
        {
            PrimaryHanded.Destroy();
        }
        if (SecondaryHanded != null && SecondaryHanded.Item.Instance != null)
        {
            SecondaryHanded.Destroy();
        }
    }
    public async Task Draw()
    {
        _isDraw = true;
        // The base layer is muted and the item layer raised before waiting, because
        // WaitForAnimation reads _currentLayerIndex.
        _animator.SetLayerWeight(0, 0);
        switch (_handedAnimationType)
        {
            case HandedAnimationType.NoHanded:
                _currentLayerIndex = ANIMATOR_NO_HANDED_LAYER_INDEX;
                break;
            case HandedAnimationType.OneHanded:
                _currentLayerIndex = ANIMATOR_ONE_HANDED_LAYER_INDEX;
                break;
            case HandedAnimationType.Spear:
                _currentLayerIndex = ANIMATOR_SPEAR_LAYER_INDEX;
                break;
            case HandedAnimationType.Bow:
                _currentLayerIndex = ANIMATOR_BOW_LAYER_INDEX;
                break;
        }
        _animator.SetLayerWeight(_currentLayerIndex, 1);
        _animator.SetBool(ANIMATOR_IS_DRAW, _isDraw);
        await WaitForAnimation(ANIMATOR_DRAW);
    }
    public async Task UnDraw()
    {
        _isDraw = false;
        _animator.SetBool(ANIMATOR_IS_DRAW, _isDraw);
        // The draw layer stays weighted until the UnDraw state has played, then weights return to
        // the base layer and the index resets to 0 so later waits use layer 0.
        await WaitForAnimation(ANIMATOR_UNDRAW);
        _animator.SetLayerWeight(_currentLayerIndex, 0);
        _currentLayerIndex = 0;
        _animator.SetLayerWeight(0, 1);
    }
    public async Task ChangeHandedItem(SELVILIN.CharacterHandedItem pNewHandedItem, bool pDraw)
    {
        // Undrawing first lets the old item's layer play its UnDraw before SetItemHanded changes
        // the animation type.
        if (_isDraw)
        {
            await UnDraw();
        }
        SetItemHanded(pNewHandedItem);
        if (pDraw)
        {
            await Draw();
        }
    }

    public Task Kick()
    {
        _animator.SetTrigger(ANIMATOR_KICK_TRIGGER);
        // Waits on layer 0 explicitly, not on the drawn item's layer.
        return _animator.WaitForAnimation(ANIMATOR_KICK, 0);
    }

    public override void PlayFootStep()
    {
        // None plays the dirt sound; Metal has no case and stays silent.
        switch (Ground)
        {
            case GroundType.None:
                AudioManager.Instance.PlayFootstepDirt(_isRunning, transform);
                break;
            case GroundType.Grass:
                AudioManager.Instance.PlayFootstepGrass(_isRunning, transform);
                break;
            case GroundType.Sand:
                AudioManager.Instance.PlayFootstepSand(_isRunning, transform);
                break;
            case GroundType.Dirt:
                AudioManager.Instance.PlayFootstepDirt(_isRunning, transform);
                break;
            case GroundType.Water:
                AudioManager.Instance.PlayFootstepWater(_isRunning, transform);
                break;
            case GroundType.Wood:
                AudioManager.Instance.PlayFootstepWood(_isRunning, transform);
                break;
        }
    }

    public void ResetMoove()
    {
        // StopAgent already clears walk and run when the agent was active; otherwise StopMoove
        // does it here.
        if(!StopAgent())
        {
            StopMoove();
        }        
        // Only horizontal input is cleared, so the vertical fall or jump speed is kept.
        _moveValue.x = 0;
        _moveValue.z = 0;
    }

    public void UpdateLook()
    {
        // Nothing is applied without a look transform, so IK look-at stays off while no target is
        // set.
        if (LookTransform != null)
        {
            _animator.SetLookAtWeight(_lookAtWeight.Weight, _lookAtWeight.BodyWeight, _lookAtWeight.HeadWeight, _lookAtWeight.EyesWeight, _lookAtWeight.ClampWeight);
            _animator.SetLookAtPosition(_lookTarget);
        }
    }
}
