/*
 * Keeps an orthographic camera following a player at a position offset and applies queued yaw
 * rotations around the player in LateUpdate, accumulating the total yaw. Open and close animations
 * lerp that offset and the orthographic size step by step on fixed updates. TranslateWorldAsync
 * writes only _positionOffset, and the follow step turns it into the transform position. A
 * CancellationTokenSource exists only while an open animation runs: it lets close interrupt open,
 * and it blocks RotateAround in the meantime.
 */
using System.Threading.Tasks;
using UnityEngine;
using SELVILIN.Async;
using SELVILIN.Extensions;

public class CameraController : BaseCameraController
{
    #region Private Fields

    /// <summary>
    /// Starting offset from the player, copied into _positionOffset in Awake; an inspector value
    /// replaces this default.
    /// </summary>
    [SerializeField] private Vector3 _originalPos = new Vector3(-31.1f, 26.3f, -31.7f);
    [SerializeField] private Quaternion _originalRot = Quaternion.Euler(30, 45, 0);
    [SerializeField] private Transform _playerTransform;

    [SerializeField] private float _rotResetSpeed = 1f;
    [SerializeField] private OrthographicTranslation _openAnimation;
    private bool _follow = true;
    /// <summary>
    /// Total yaw applied around the player, passed through AngleConvert after each step;
    /// ResetCameraRotation drives it back toward zero.
    /// </summary>
    private float _actualYRotateAroundValue;
    /// <summary>
    /// Orthographic size captured when open starts; close compares the current size with it to
    /// measure how far the zoom got.
    /// </summary>
    private float _originalZoom;
    /// <summary>
    /// Camera position after any rotation reset, used as the return target when close interrupts
    /// open.
    /// </summary>
    private Vector3 _openningPos;
    /// <summary>
    /// Player-to-camera offset that the follow step adds to the player position; the translation
    /// methods animate this value rather than the transform.
    /// </summary>
    private Vector3 _positionOffset;

    #endregion Private Fields

    /// <summary>
    /// Non-null only while DoOpenAnimation runs; DoCloseAnimation and RotateAround test it to tell
    /// whether open is in progress.
    /// </summary>
    private System.Threading.CancellationTokenSource _cts;

    #region Unity Callback

    protected override void Awake()
    {
        base.Awake();
        _positionOffset = _originalPos;
        transform.rotation = _originalRot;
    }

    public void LateUpdate()
    {
        if (_follow)
            UpdatePosAndRot();
    }

    #endregion Unity Callback

    #region Private Methods

    /// <summary>
    /// Yaw in degrees queued for the next follow step, set to zero once it has been applied.
    /// </summary>
    float _rotationYValue = 0;
    Vector3 _newPos;

    /// <summary>
    /// Updates the camera's position and rotation based on the target transform.
    /// </summary>
    /// <returns>True if the camera's position or rotation has changed, otherwise false.</returns>
    private bool UpdatePosAndRot()
    {
        _newPos = _playerTransform.position + _positionOffset;
        // The method also enters this branch when only a rotation is queued, so a yaw request is
        // applied even if the player has not moved.
        if (_newPos != transform.position || _rotationYValue != 0)
        {
            if (_rotationYValue != 0)
            {
                transform.position = _newPos;
                transform.RotateAround(_playerTransform.position, Vector3.up, _rotationYValue);
                // The offset is recomputed from the rotated position, so later frames keep the new
                // orbit angle instead of snapping back.
                _positionOffset = transform.position - _playerTransform.position;
                _actualYRotateAroundValue = (_actualYRotateAroundValue + _rotationYValue).AngleConvert();
                _rotationYValue = 0;
            }
            else
            {
                transform.position = _newPos;
            }
            return true;
        }
        return false;
    }

    private async Task ResetCameraRotation()
    {
        // The method queues a counter-rotation of _rotResetSpeed on each fixed update while at
        // least one full step remains. For example, yaw 7.5 with speed 2 goes 5.5, 3.5, 1.5 as
        // LateUpdate applies each step, and the final step below removes the 1.5.
        if (_actualYRotateAroundValue > 0)
        {
            if (_actualYRotateAroundValue >= _rotResetSpeed)
            {
                do
                {
                    _rotationYValue = -_rotResetSpeed;
                    await AsyncUtility.WaitForFixedUpdate;
                } while (_actualYRotateAroundValue >= _rotResetSpeed && !_cts.IsCancellationRequested);
            }
        }
        else if (_actualYRotateAroundValue < 0)
            if (_actualYRotateAroundValue <= -_rotResetSpeed)
                do
                {
                    _rotationYValue = _rotResetSpeed;
                    await AsyncUtility.WaitForFixedUpdate;
                } while (_actualYRotateAroundValue <= -_rotResetSpeed && !_cts.IsCancellationRequested);

        if (!_cts.IsCancellationRequested)
        {
            // The remainder, smaller than one step, is undone in a single rotation so the yaw ends
            // near zero.
            _rotationYValue = -_actualYRotateAroundValue;
            await AsyncUtility.WaitForFixedUpdate;
        }
    }

    public async Task TranslateWorldAsync(Vector3 pTranslate, float pDuration, AnimationCurve pAnimationCurve, System.Threading.CancellationToken pCt)
    {
        var lInitialOffset = _positionOffset;
        // pTranslate is given in camera-local axes; rotating it by the camera rotation turns it
        // into a world-space offset.
        var lEndOffset = lInitialOffset + transform.rotation * pTranslate;
        // The step count is the duration over the fixed timestep, rounded. For example, 0.5 s at
        // 0.02 s gives 25 steps that sample the curve at 0, 0.04 … 0.96, and the exact end offset
        // is set after the loop. A duration of zero skips the loop and jumps straight to the end.
        int iteration = Mathf.RoundToInt(pDuration / Time.fixedDeltaTime);
        for (int i = 0; i < iteration; i++)
        {
            // On cancellation the offset stays where it got to, and the end offset is not applied.
            if (pCt.IsCancellationRequested)
                return;

            _positionOffset = Vector3.LerpUnclamped(lInitialOffset, lEndOffset, pAnimationCurve.Evaluate(i / (float)(iteration)));
            await AsyncUtility.WaitForFixedUpdate;
        }

        _positionOffset = lEndOffset;
    }

    /// <summary>
    /// Same stepping as the overload above, but with no way to stop it; both close paths use this
    /// overload.
    /// </summary>
    public async Task TranslateWorldAsync(Vector3 pTranslate, float pDuration, AnimationCurve pAnimationCurve)
    {
        var lInitialOffset = _positionOffset;
        var lEndOffset = lInitialOffset + transform.rotation * pTranslate;
        int iteration = Mathf.RoundToInt(pDuration / Time.fixedDeltaTime);
        for (int i = 0; i < iteration; i++)
        {
            _positionOffset = Vector3.LerpUnclamped(lInitialOffset, lEndOffset, pAnimationCurve.Evaluate(i / (float)(iteration)));
            await AsyncUtility.WaitForFixedUpdate;
        }

        _positionOffset = lEndOffset;
    }

    #endregion Private Methods

    #region Public Methods

    /// <summary>
    /// Runs the offset translation and the orthographic zoom together with the same duration and
    /// curve, and completes when both finish.
    /// </summary>
    public Task TranslateWorldAndZoomOrthographicAsync(Vector3 pTranslate, float pZoomValue, float pDuration, AnimationCurve pAnimationCurve, System.Threading.CancellationToken pCt)
    => Task.WhenAll(TranslateWorldAsync(pTranslate, pDuration, pAnimationCurve, pCt), SELVILIN.Async.CameraAsync.ZoomOrthographicAsync(_camera, pZoomValue, pDuration, pAnimationCurve, pCt));

    public Task TranslateWorldAndZoomOrthographicAsync(Vector3 pTranslate, float pZoomValue, float pDuration, AnimationCurve pAnimationCurve)
    => Task.WhenAll(TranslateWorldAsync(pTranslate, pDuration, pAnimationCurve), SELVILIN.Async.CameraAsync.ZoomOrthographicAsync(_camera, pZoomValue, pDuration, pAnimationCurve));

    public override async Task DoOpenAnimation(bool pResetRotation = true)
    {
        _cts = new System.Threading.CancellationTokenSource();
        _originalZoom = _camera.orthographicSize;
        if (pResetRotation)
            await ResetCameraRotation();

        // Recorded after the rotation reset, so an interrupted close returns to this exact
        // position.
        _openningPos = transform.position;
        if (!_cts.IsCancellationRequested)
            await TranslateWorldAndZoomOrthographicAsync(_openAnimation.Translation, _openAnimation.ZoomValue, _openAnimation.Duration, _openAnimation.AnimationCurve, _cts.Token);

        // Clearing the source tells a waiting DoCloseAnimation that open has unwound, and it lets
        // RotateAround take input again.
        _cts = null;
    }

    public override async Task DoCloseAnimation()
    {
        if (_cts != null)
        {
            // Close during open cancels open, waits for it to clear _cts, and then reverses only
            // the progress actually made.
            _cts.Cancel();
            await AsyncUtility.WaitUntil(() => { return _cts == null; });
            // t is the fraction of the zoom reached. For example, original 10, ZoomValue -4 and
            // current 8 give t 0.5, so the return takes half the duration.
            float t = Mathf.InverseLerp(_originalZoom, _originalZoom + _openAnimation.ZoomValue, _camera.orthographicSize);
            // The way back to _openningPos is converted into camera-local axes, because
            // TranslateWorldAsync rotates the translation by the camera rotation again.
            await TranslateWorldAndZoomOrthographicAsync(Quaternion.Inverse(transform.rotation) * (_openningPos - transform.position), _originalZoom - _camera.orthographicSize, _openAnimation.Duration * t, _openAnimation.AnimationCurve);
        }
        else
            await TranslateWorldAndZoomOrthographicAsync(-_openAnimation.Translation, -_openAnimation.ZoomValue, _openAnimation.Duration, _openAnimation.AnimationCurve);
    }

    public override void RotateAround(Vector2 pValue)
    {
        // Rotation input is ignored while an open animation runs.
        if (_cts == null)
            _rotationYValue = pValue.x;
    }

    #endregion Public Methods

    /// <summary>
    /// Settings for the open animation: a camera-local translation, a change in orthographic size,
    /// a duration in seconds and an easing curve.
    /// </summary>
    [System.Serializable]
    public struct OrthographicTranslation
    {
        public Vector3 Translation;
        public float ZoomValue;
        public float Duration;
        public AnimationCurve AnimationCurve;
    }
}
