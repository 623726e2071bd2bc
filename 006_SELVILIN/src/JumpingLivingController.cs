/*
 * Adds jumping: Jump, when grounded, fires the animator trigger and starts Jumping, which waits
 * out the warm-up animation on layer 0, sets _moveValue.y to _jumpPower while the jump animation
 * plays, then restores the fall speed.
 */
using SELVILIN.Async;
using UnityEngine;

public abstract class JumpingLivingController : GroundedLivingController
{
    [Header("Jump ref")]
    [SerializeField]
    private float _jumpPower = 0.5f;

    private static readonly int ANIMATOR_JUMP = Animator.StringToHash("Jump");

    private async void Jumping()
    {
        int lJumpWarmAnimationHash = Animator.StringToHash("unarmed jump warmup");
        await _animator.WaitForAnimationCompletion(lJumpWarmAnimationHash, 0);
        Debug.Log("Jump Warm Finish");
        // Upward speed starts only after the warm-up, so the lift matches the animation.
        _moveValue.y = _jumpPower;
        lJumpWarmAnimationHash = Animator.StringToHash("unarmed jump");
        await _animator.WaitForAnimationCompletion(lJumpWarmAnimationHash, 0);
        Debug.Log("Jump Finish");
        _moveValue.y = -_fallSpeed;
    }

    public virtual void Jump()
    {
        if (_isGrounded)
        {
            _animator.SetTrigger(ANIMATOR_JUMP);
            Jumping();            
        }
    }
}
