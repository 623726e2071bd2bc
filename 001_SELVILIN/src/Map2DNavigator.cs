/*
 * Pans, zooms and switches floors on a UI map by moving and scaling _mapParent inside this
 * viewport RectTransform. Every position change goes through ClampToBounds, which keeps
 * _targetPosition and the anchored position equal and within _mapLimits. ComputeLimits must run
 * again whenever the map size or scale changes, so Zoom and floor switching call it. Gamepad or
 * keyboard movement, mouse edge scrolling and target following each run as per-frame async loops
 * that end when a cancellation token or a field is cleared. AddInputsListeners and
 * RemoveInputsListeners should be called in pairs so that handlers are not subscribed twice.
 */
using System.Threading;
using System.Threading.Tasks;
using SELVILIN.Async;
using SELVILIN.UserInputs;
using UnityEngine;
using UnityEngine.InputSystem;

public class Map2DNavigator : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private RectTransform _mapParent;
    /// <summary>
    /// Each floor is expected to carry a CanvasGroup, because SwitchFloor fades floors through it;
    /// the active floor's size defines the map size.
    /// </summary>
    [SerializeField] private RectTransform[] _floorBackgrounds;
    [SerializeField] private InputActionProperty _moveAction;
    [SerializeField] private InputActionProperty _zoomAction;
    private RectTransform _rectTransform;

    [Header("Settings")]
    [SerializeField] private float _minZoom = .5f;
    [SerializeField] private float _maxZoom = 2f;
    [SerializeField] private float _zoomSpeed = .1f;
    [SerializeField] private float _moveSpeed = 1f;
    [SerializeField] private float _animationTime = 0.4f;
    [SerializeField] private float _edgeThreshold = 20f;
    [SerializeField] private float _edgeScrollSpeed = 600;

    /// <summary>
    /// Mirrors _mapParent.anchoredPosition after every clamp, so moves accumulate from the last
    /// clamped value.
    /// </summary>
    private Vector2 _targetPosition;
    private float _targetScale = 1f;
    /// <summary>
    /// Half the amount by which the scaled map is larger than the viewport on each axis, never
    /// negative.
    /// </summary>
    private Vector2 _mapLimits;
    private int _currentFloorIndex = 0;

    /// <summary>
    /// While this is non-null, the edge-scroll loop keeps running; clearing it ends every loop on
    /// its next iteration.
    /// </summary>
    private Mouse _followMouse;

    /// <summary>
    /// Reused buffer of four corners filled by GetWorldCorners, so per-frame centering does not
    /// allocate.
    /// </summary>
    private Vector3[] _worldCorners = new Vector3[4];

    private CancellationTokenSource _moveActionCts;
    private RectTransform _followTarget;

    void Awake()
    {
        // Only the current floor is shown at startup, and the map parent takes that floor's size.
        _rectTransform = GetComponent<RectTransform>();
        _targetPosition = _mapParent.anchoredPosition;
        _targetScale = _mapParent.localScale.x;

        for (int i = 0; i < _floorBackgrounds.Length; i++)
        {
            _floorBackgrounds[i].gameObject.SetActive(i == _currentFloorIndex);
        }

        _mapParent.sizeDelta = _floorBackgrounds[_currentFloorIndex].sizeDelta;
    }

    /// <summary>
    /// Limits depend on _rectTransform, which Awake assigns, so they are computed here rather than
    /// in field setup.
    /// </summary>
    private void Start()
    {
        ComputeLimits();
    }

    private void OnDestroy()
    {
        // Ends any running edge-scroll and move loops so they stop touching this destroyed object.
        StopEdgeScrollAsync();

        if (_moveActionCts != null)
        {
            _moveActionCts.Cancel();
            _moveActionCts = null;
        }
    }

    public void AddInputsListeners(UserInputController pUserInput)
    {
        _moveAction.action.Enable();
        _moveAction.action.started += OnMoveActionStarted;
        _moveAction.action.canceled += OnMoveActionCancelled;

        _zoomAction.action.Enable();
        _zoomAction.action.performed += OnZoomAction;

        if (pUserInput != null && pUserInput.Input != null)
        {
            pUserInput.Input.onControlsChanged += OnControlsChanged;
        }

        // Edge scrolling follows the mouse only for keyboard users; OnControlsChanged switches it
        // on or off when the control scheme changes later.
        if (pUserInput != null && pUserInput.IsKeyboard)
        {
            StartEdgeScrollAsync(Mouse.current);
        }
    }

    public void RemoveInputsListeners(UserInputController pUserInput)
    {
        _moveAction.action.started -= OnMoveActionStarted;
        _moveAction.action.canceled -= OnMoveActionCancelled;
        _moveAction.action.Disable();

        _zoomAction.action.performed -= OnZoomAction;
        _zoomAction.action.Disable();

        if (pUserInput != null && pUserInput.Input != null)
        {
            pUserInput.Input.onControlsChanged -= OnControlsChanged;
        }

        StopEdgeScrollAsync();
    }

    private void OnControlsChanged(PlayerInput pPlayerInput)
    {
        if (UserInputController.Instance.IsKeyboard)
        {
            StartEdgeScrollAsync(Mouse.current);
        }
        else
        {
            StopEdgeScrollAsync();
        }
    }

    private void OnZoomAction(InputAction.CallbackContext pCtx)
    {
        // The sign is inverted, so with _zoomSpeed 0.1 a reading of 1 lowers the scale by 0.1.
        Zoom(-pCtx.ReadValue<float>());
    }

    private async Task OnMoveAction(InputAction.CallbackContext pCtx, CancellationToken pCancellationToken)
    {
        // The input value is read again on every frame, so a held stick or key keeps moving the
        // map until the action is cancelled.
        while (!pCancellationToken.IsCancellationRequested)
        {
            // Negated so the map content moves opposite to the input direction.
            Vector2 readValue = -pCtx.action.ReadValue<Vector2>();
            Move(readValue);
            await Awaitable.NextFrameAsync();
        }
    }

    private async void OnMoveActionStarted(InputAction.CallbackContext pCtx)
    {
        // Cancels a loop that is still running before starting a new one, so only one move loop
        // owns _moveActionCts.
        if (_moveActionCts != null)
        {
            OnMoveActionCancelled(pCtx);

            await AsyncUtility.WaitUntil(() => _moveActionCts == null);
        }

        _moveActionCts = new CancellationTokenSource();
        await OnMoveAction(pCtx, _moveActionCts.Token);
    }

    private void OnMoveActionCancelled(InputAction.CallbackContext pCtx)
    {
        // A cancel can arrive with no loop running, so this case is ignored.
        if (_moveActionCts == null) return;

        _moveActionCts.Cancel();
        _moveActionCts = null;
    }

    private void ClampToBounds(Vector2 pTargetPos)
    {
        _targetPosition = new Vector2(
            Mathf.Clamp(pTargetPos.x, -_mapLimits.x, _mapLimits.x),
            Mathf.Clamp(pTargetPos.y, -_mapLimits.y, _mapLimits.y)
        );

        _mapParent.anchoredPosition = _targetPosition;
    }

    private void ResizeMapParentToFitFloor()
    {
        _mapParent.sizeDelta = _floorBackgrounds[_currentFloorIndex].sizeDelta;
        ComputeLimits();
    }

    private void ComputeLimits()
    {
        // Example: a 2000x1000 map at scale 1 in an 800x600 viewport gives limits (600, 200); a
        // map smaller than the viewport gets 0 and stays centered.
        _mapLimits = (Vector2.Scale(_mapParent.sizeDelta, _mapParent.localScale) - _rectTransform.rect.size) * .5f;
        _mapLimits.x = Mathf.Max(0, _mapLimits.x);
        _mapLimits.y = Mathf.Max(0, _mapLimits.y);
    }

    public async void CenterOnAsync(RectTransform target)
    {
        target.GetWorldCorners(_worldCorners);
        // Corners 0 and 2 are opposite corners, so their midpoint is the target's center.
        Vector3 worldCenter = (_worldCorners[0] + _worldCorners[2]) / 2f;
        Vector2 localCenter = _mapParent.InverseTransformPoint(worldCenter);
        // Placing the map at the negated local center moves that point to the anchor position.
        Vector2 targetPos = -localCenter;
        Vector2 start = _mapParent.anchoredPosition;
        float elapsed = 0f;


        // Vector2.Lerp clamps t to 1, so an elapsed time that overshoots on the last frame is
        // harmless; the call after the loop sets the exact end position.
        while (elapsed < _animationTime)
        {
            await Awaitable.NextFrameAsync();
            
            elapsed += Time.deltaTime;
            ClampToBounds(Vector2.Lerp(start, targetPos, elapsed / _animationTime));
        }

        ClampToBounds(targetPos);
    }

    public async void StartEdgeScrollAsync(Mouse pFollowMouse)
    {
        _followMouse = pFollowMouse;

        // The screen size is read once, so a resolution change during the loop is not picked up.
        Vector2 screenSize = new Vector2(Screen.width, Screen.height);

        while (_followMouse != null)
        {
            Vector2 pos = _followMouse.position.value;
            Vector2 force = Vector2.zero;

            // The strict checks against 0 and the screen size exclude a cursor lying exactly on
            // the border. With a threshold of 20, x = 10 gives force.x = 1, which moves the map
            // right.
            if (pos.x <= _edgeThreshold && pos.x > 0)
                force.x = 1;
            else if (pos.x >= screenSize.x - _edgeThreshold && pos.x < screenSize.x)
                force.x = -1;

            if (pos.y <= _edgeThreshold && pos.y > 0)
                force.y = 1;
            else if (pos.y >= screenSize.y - _edgeThreshold && pos.y < screenSize.y)
                force.y = -1;

            if (force != Vector2.zero)
            {
                // Normalizing keeps diagonal scrolling at the same speed: (1, 1) becomes about
                // (0.707, 0.707) before it is scaled by _edgeScrollSpeed and the frame time.
                force.Normalize();
                ClampToBounds(_targetPosition + _edgeScrollSpeed * Time.deltaTime * force);
            }

            await Awaitable.NextFrameAsync();
        }
    }

    /// <summary>
    /// Each StartEdgeScrollAsync call runs its own loop, and clearing the shared field stops all of
    /// them.
    /// </summary>
    public void StopEdgeScrollAsync()
    {
        _followMouse = null;
    }

    public void CenterOn(RectTransform target)
    {
        target.GetWorldCorners(_worldCorners);

        Vector3 worldCenter = (_worldCorners[0] + _worldCorners[2]) / 2f;
        Vector2 localCenter = _mapParent.InverseTransformPoint(worldCenter);

        Vector2 targetPos = -localCenter;
        ClampToBounds(targetPos);
    }

    public async void SwitchFloor(int newIndex)
    {
        // Ignores the current floor and out-of-range indices, so the fade never runs on a floor
        // that is already active.
        if (newIndex == _currentFloorIndex || newIndex < 0 || newIndex >= _floorBackgrounds.Length) return;

        RectTransform current = _floorBackgrounds[_currentFloorIndex];
        RectTransform next = _floorBackgrounds[newIndex];

        next.gameObject.SetActive(true);

        CanvasGroup cgCurrent = current.GetComponent<CanvasGroup>();
        CanvasGroup cgNext = next.GetComponent<CanvasGroup>();

        cgNext.alpha = 0;

        float elapsed = 0f;
        while (elapsed < _animationTime)
        {
            await Awaitable.NextFrameAsync();

            elapsed += Time.deltaTime;
            float t = elapsed / _animationTime;
            // Cross-fades both floors over _animationTime; the values after the loop remove any
            // leftover from the last frame.
            cgCurrent.alpha = Mathf.Lerp(1, 0, t);
            cgNext.alpha = Mathf.Lerp(0, 1, t);
        }

        cgCurrent.alpha = 0;
        cgNext.alpha = 1;

        current.gameObject.SetActive(false);
        _currentFloorIndex = newIndex;

        // The map size and limits switch to the new floor only after the fade has finished.
        ResizeMapParentToFitFloor();
    }

    public async void Follow(RectTransform pFollowTraget)
    {
        _followTarget = pFollowTraget;

        // Re-centers on the target once per frame, at the end of the frame, until StopFollow
        // clears the target.
        while (_followTarget != null)
        {
            _followTarget.GetWorldCorners(_worldCorners);

            Vector3 worldCenter = (_worldCorners[0] + _worldCorners[2]) / 2f;
            Vector2 localCenter = _mapParent.InverseTransformPoint(worldCenter);

            Vector2 targetPos = -localCenter;
            ClampToBounds(targetPos);

            await Awaitable.EndOfFrameAsync();
        }
    }

    public void StopFollow()
    {
        _followTarget = null;
    }

    public void Zoom(float delta)
    {
        // Example: scale 1, delta 1 and speed 0.1 give 1.1, always kept within [_minZoom,
        // _maxZoom].
        _targetScale = Mathf.Clamp(_targetScale + delta * _zoomSpeed, _minZoom, _maxZoom);
        _mapParent.localScale = Vector3.one * _targetScale;
        // A new scale changes the scaled map size, so the limits are recomputed before the current
        // position is clamped again.
        ComputeLimits();
        ClampToBounds(_targetPosition);
    }

    public void Move(Vector2 delta)
    {
        ClampToBounds(_targetPosition + delta * _moveSpeed);
    }
}
