/*
 * Keeps an open or half-open state on a door-like object, mirrors each change into an Animator as
 * bool parameters, and returns a task tied to the matching animation. Open, HalfOpen and Close
 * each set both flags so that at most one is true, then hand a state hash to
 * WaitForAnimationCompletion. Interaction toggles between Close and Open.
 */
using System.Threading.Tasks;
using SELVILIN.Async;
using UnityEngine;

public class Openable: MonoBehaviour, IInteractable
{
    
    
    [SerializeField] private Animator _animator;
    [SerializeField] private bool _isOpen;
    [SerializeField] private bool _isHalfOpen;
    /// <summary>
    /// Hashed once per type, so each Animator call skips looking the name up.
    /// </summary>
    private static readonly int ANIMATOR_IS_OPEN = Animator.StringToHash("IsOpen");
    private static readonly int ANIMATOR_IS_HALFOPEN = Animator.StringToHash("IsHalfOpen");
    private static readonly int ANIMATOR_OPEN = Animator.StringToHash("Open");
    private static readonly int ANIMATOR_HALFOPEN = Animator.StringToHash("HalfOpen");
    private static readonly int ANIMATOR_CLOSE = Animator.StringToHash("Close");

    public bool IsOpen
    {
        get => _isOpen;
        // Writing the field alone would leave the Animator bool stale, so subclasses must go
        // through this setter.
        protected set
        {
            _isOpen = value;
            _animator.SetBool(ANIMATOR_IS_OPEN, _isOpen);
        }
    }

    public bool IsHalfOpen
    {
        get => _isHalfOpen;
        protected set
        {
            _isHalfOpen = value;
            _animator.SetBool(ANIMATOR_IS_HALFOPEN, _isHalfOpen);
        }
    }
    
    public virtual Task Open()
    {
        IsOpen = true;
        IsHalfOpen = false;
        return _animator.WaitForAnimationCompletion(ANIMATOR_OPEN);
    }

    public virtual Task HalfOpen()
    {
        IsHalfOpen = true;
        IsOpen = false;
        return _animator.WaitForAnimationCompletion(ANIMATOR_HALFOPEN);
    }

    public virtual Task Close()
    {
        IsOpen = false;
        IsHalfOpen = false;
        return _animator.WaitForAnimationCompletion(ANIMATOR_CLOSE);
    }
    
    /// <summary>
    /// Half-open counts as not open, so from half-open this opens fully rather than closing.
    /// </summary>
    public virtual async Task Interaction()
    {
        if (IsOpen)
            await Close();
        else
            await Open();
    }
    
}
