/*
 * Drives a first-person view: input deltas turn this object about the vertical axis and pitch the
 * child camera within clamp limits. A polling loop casts a ray through a screen point to track
 * which object is looked at, and can make a flashlight follow that ray. StartLook runs the loop
 * until the shared _lookCts is cancelled. StopLook cancels it and waits frame by frame until the
 * loop clears that field. Opening the base controller stops looking, and closing restarts it
 * without the flashlight.
 */
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Controller
{
    /// <summary>
    /// Manage the first person camera, it is a full camera controller, you will have to do all move and animation with this
    /// Meant to be used as a child for a first person character
    /// </summary>
    public class FirstPersonCameraController : BaseCameraController
    {
        #region Rotation

        [Header("Rotation")]

        [Tooltip("The Camera transform to control")]
        [SerializeField]
        private Transform _cameraTransform;

        [Tooltip("Rotation speed of the character")]
        [SerializeField]
        private Vector2 _rotationSpeed = Vector2.one;

        [Tooltip("How far in degrees can you move the camera up")]
        [SerializeField]
        private float _topClamp = 80f;

        [Tooltip("How far in degrees can you move the camera down")]
        [SerializeField]
        private float _bottomClamp = -80f;
        
        /// <summary>
        /// The x value holds the accumulated pitch across calls, while y only keeps the last yaw
        /// step.
        /// </summary>
        private Vector2 _rotation = Vector2.zero;
        #endregion

        #region Look

        [Header("Look")]

        [Tooltip("Wich layers are detected for looking")]
        [SerializeField]
        private LayerMask _lookLayers;

        [Tooltip("Wich layers are detected for block looking")]
        [SerializeField]
        private LayerMask _blockingLookLayers;

        [Tooltip("How far the look detect something")]
        [SerializeField]
        private float _lookDistance = 2f;

        [Tooltip("FlashLight transform leave empty for no light")]
        [SerializeField]
        private Transform _flashLight;

        [Tooltip("Look update time")]
        [SerializeField]
        private float _lookUpdate = .1f;

        /// <summary>
        /// StartLook resets this to the screen centre using integer division, so a 1920x1080 screen
        /// gives (960, 540).
        /// </summary>
        public Vector2 LookScreenOrigin;

        /// <summary>
        /// Holds the running loop's source, or null when no loop is running; StopLook polls it for
        /// null.
        /// </summary>
        private CancellationTokenSource _lookCts;
        private RaycastHit _hitInfo;

        private GameObject _objectLooked;
        public GameObject ObjectLooked
        {
            get
            {
                return _objectLooked;
            }
            private set
            {
                // Logs only on a change, but the assignment below still runs on every set.
                if (value != _objectLooked)
                {
                    if (value)
                    {
                        LogManager.Player.Log("Look "+value.name);
                    }
                    else
                    {
                        LogManager.Player.Log("Look nothing");
                    }
                }
                _objectLooked = value;
            }
        }

        public Ray LookDirection { get; private set; }
        #endregion

        /// <summary>
        /// Folds the angle by at most one 360 step, then clamps it: -370 becomes -10, and with the
        /// defaults 100 becomes 80.
        /// </summary>
        private static float ClampAngle(float lfAngle, float lfMin, float lfMax)
        {
            if (lfAngle < -360f) lfAngle += 360f;
            if (lfAngle > 360f) lfAngle -= 360f;
            return Mathf.Clamp(lfAngle, lfMin, lfMax);
        }

        #region Look
        public async Task StartLook(bool pUseFlashLight)
        {
            LogManager.Player.Log("StartLook "+(pUseFlashLight? "With FlashLight":"Without FlashLight"));

            CancellationTokenSource lCts = new CancellationTokenSource();
            // Stored as the current loop, so a later StartLook replaces it.
            _lookCts = lCts;

            LookScreenOrigin = new Vector2(Screen.width / 2, Screen.height / 2);
            if (pUseFlashLight)
            {
                _flashLight.gameObject.SetActive(true);
                // Cancellation is only seen after each wait, so stopping can take up to
                // _lookUpdate seconds.
                while (!lCts.IsCancellationRequested)
                {
                    LookWithFlashLight();
                    await Awaitable.WaitForSecondsAsync(_lookUpdate);
                }
                _flashLight.gameObject.SetActive(false);
            }
            else
            {
                while (!lCts.IsCancellationRequested)
                {
                    Look();
                    await Awaitable.WaitForSecondsAsync(_lookUpdate);
                }
            }
            // Only the newest loop clears the shared state, so an older loop ending cannot null a
            // newer loop's source.
            if (_lookCts == lCts)
            {
                _lookCts = null;
                ObjectLooked = null;
            }
        }

        public async Task StopLook()
        {
            _lookCts?.Cancel();
            // Returns at once if no loop is running, because _lookCts is already null.
            while (_lookCts != null) 
            {
                await Awaitable.NextFrameAsync();
            }
            LogManager.Player.Log("StopLook");
        }

        private void LookWithFlashLight()
        {
            Look();
            _flashLight.forward = LookDirection.direction;
        }

        private void Look()
        {
            LookDirection = Camera.main.ScreenPointToRay(LookScreenOrigin);

            // Triggers count as hits. An object on a blocking-only layer hides whatever is behind
            // it and yields null.
            if (Physics.Raycast(LookDirection, out _hitInfo, _lookDistance, _blockingLookLayers, QueryTriggerInteraction.Collide))
            {
                GameObject lHit = _hitInfo.collider.gameObject;
                // Layer mask bit test: an object on layer 8 needs bit 256 set in _lookLayers.
                if ((_lookLayers.value & (1 << lHit.layer)) != 0)
                {
                    ObjectLooked = lHit;
                }
                else
                {
                    ObjectLooked = null;
                }
            }
            else
            {
                ObjectLooked = null;
            }
        }
        #endregion

        #region Base Camera Controller
        public async override Task DoOpenAnimation(bool pResetRotation=true)
        {
            // This call is not awaited, so the animation task completes before the loop has
            // actually ended.
            StopLook();
        }
        public async override Task DoCloseAnimation()
        {
            // This call is not awaited, so the loop keeps polling after this task completes.
            StartLook(false);
        }

        public override void RotateAround(Vector2 pValue) 
        {
            // Yaw is applied as a per-call increment. With input (2, 1) and unit speed, the body
            // turns 2 degrees and the pitch drops by 1.
            _rotation.y = pValue.x * _rotationSpeed.x;
            _rotation.x = ClampAngle(_rotation.x - pValue.y * _rotationSpeed.y, _bottomClamp, _topClamp);

            // Only pitch goes on the camera; yaw turns this object, so the camera must be its
            // child to follow it.
            _cameraTransform.transform.localRotation = Quaternion.Euler(_rotation.x, 0, 0f);

            transform.Rotate(Vector3.up * _rotation.y);
        }
        #endregion
    }
}
