/*
 * Turns pointer input into cursor feedback and character actions in the 3D scene.
 * CheckMouseHoverState raycasts from the pointer through Look, keeps the hit object in
 * ObjectLooked and the canvas flag in _cursorOnCanvas, and picks a cursor from the components on
 * that object; HandleTap then runs HandleAction, which acts on whatever ObjectLooked held when the
 * tap arrived. HandleAction queues actions through a shared running flag and token source: a newer
 * call cancels the previous call's token and stops the agent, waits for the flag to clear, and
 * proceeds only if nothing newer cancelled it in turn. Start must run before these handlers
 * because it fetches the player character they read.
 */
using SELVILIN.UserInputs;
using UnityEngine;
using UnityEngine.InputSystem;
using SELVILIN.OWH;
using System.Threading.Tasks;
using System.Threading;
using SELVILIN.Async;

namespace SELVILIN.GGJ
{
    /// <summary>
    /// Handles the input from player, depending on the state of the game
    /// </summary>
    public class InputManager : BaseInputManager
    {
        #region Declarations

        // ****** Game core references ******
        [Header("GameObject ref")]
        [SerializeField]
        private PlayerCharacterController _characterController;
        [SerializeField]
        private GameCanvas _gameCanvas;
        [SerializeField]
        private GameManager _gameManager;
        [SerializeField]
        private Camera _camera;

        // ****** Look variables ******
        public Ray LookDirection;
        /// <summary>
        /// Shared by Look and the ground-click raycast in HandleAction; each raycast overwrites it.
        /// </summary>
        private RaycastHit _hitInfo;
        /// <summary>
        /// Set by every hover check; null when the ray hits nothing or its first hit is outside the
        /// look layers.
        /// </summary>
        public GameObject ObjectLooked;
        [Tooltip("Wich layers are detected for looking")]
        [SerializeField]
        private LayerMask _lookLayers;
        /// <summary>
        /// The ray is cast against this mask and the look layers then filter the first hit, so an
        /// object must be on both masks to be looked at, and a blocking-only object in front hides
        /// anything behind it.
        /// </summary>
        [Tooltip("Wich layers are detected for block looking")]
        [SerializeField]
        private LayerMask _blockingLookLayers;
        [SerializeField]
        private Transform _cameraTransform;

        // ****** Mouse cursor ******
        [SerializeField]
        private CursorData _defaultCursor;
        [SerializeField]
        private CursorData _inspectCursor;
        [SerializeField]
        private CursorData _talkCursor;
        [SerializeField]
        private CursorData _handCursor;
        [SerializeField]
        private CursorData _moveCursor;


        // ****** Virtual Mouse ******
        [SerializeField]
        SELVILINVirtualMouseInput _virtualMouse;

        //****** Other variables ******
        OWHPlayerCharacter _character;
        /// <summary>
        /// Token source of the most recent HandleAction call; that call clears it when done, unless
        /// a newer call has already replaced it.
        /// </summary>
        private CancellationTokenSource _actionCancel;
        /// <summary>
        /// True while an action body runs; later HandleAction calls wait on it before acting.
        /// </summary>
        private bool _actionRunning;
        private Vector2 _actualMoveInput = Vector2.zero;
        /// <summary>
        /// Computed once from the screen size when the component starts, so it does not change if
        /// the window is later resized.
        /// </summary>
        Vector2 _halfScreen;
        private Vector2 _cameraRotate = Vector2.zero;
        /// <summary>
        /// Inspector-set cursor: texture, hot spot as a pixel offset from the texture's top left,
        /// and the type ChangeCursor compares to skip redundant changes.
        /// </summary>
        [System.Serializable]
        public class CursorData
        {
            [field: SerializeField] public Texture2D Texture { get; private set; }

            [field: SerializeField] public Vector2 HotSpot { get; private set; }

            [field: SerializeField] public CursorType CursorType { get; private set; }
        }

        /// <summary>
        /// The integer value is sent to the audio manager as a float, from Default 0 to Move 4, so
        /// reordering members changes what audio receives.
        /// </summary>
        public enum CursorType
        {
            Default,
            Inspect,
            Talk,
            Hand,
            Move
        }

        /// <summary>
        /// Last type applied by ChangeCursor; it starts at Default, so an initial
        /// ChangeCursor(_defaultCursor) does not call SetCursor.
        /// </summary>
        private CursorType _cursorType = CursorType.Default;

        /// <summary>
        /// True once the base input controller reference exists.
        /// </summary>
        public bool IsReady => _userInputController != null;

        /// <summary>
        /// Last canvas-hit flag from CheckMouseHoverState; HandleAction does nothing while it is
        /// set. It is not refreshed during dialog, because the hover check returns before storing
        /// it.
        /// </summary>
        private bool _cursorOnCanvas;

        #endregion

        #region Unity Methods
        protected override void Start()
        {
            _halfScreen = new Vector2(Screen.width / 2, Screen.height / 2);
            base.Start();
            // The hover and action handlers read _character, so they depend on this lookup having
            // run.
            _character = _characterController.GetComponent<OWHPlayerCharacter>();
        }


        private void OnApplicationPause(bool pause)
        {
        }
        #endregion

        protected override void OnControlsChanged(PlayerInput pInput)
        {
        }

        #region Camera
        private async void RotateCameraAsync()
        {
        }



        private void ResetInteractiveTrigger()
        {
        }

        #endregion 
        #region Virtual Mouse
        public void ActiveVirtualMouse(bool pActive)
        {
        }

        public void ActiveVirtualMouseIfNeeded()
        {
        }

        public void DeactiveVirtualMouseIfNeeded()
        {
        }

        #endregion
        #region Controller Input Methods
        public override void HandleDoubleTap(Vector2 pPos)
        {
        }

        public override void HandleHoldRelease(Vector2 pos)
        {
        }

        public override void HandleMiddleMouseHoldStart(Vector2 pPos)
        {
        }

        public override void HandleMiddleMouseHold(Vector2 pPos)
        {
        }

        public override void HandleMiddleMouseHoldEnd(Vector2 pPos)
        {
        }

        public override void HandleStartSwipe(Vector2 pPos)
        {
        }

        public override void HandleSwiping(Vector2 pPos)
        {
        }

        public override void HandleTap(Vector2 pos)
        {
            HandleAction();
        }

        /// <summary>
        /// Applies a cursor only when its type differs from the current one, so repeated hover
        /// checks over the same kind of object leave it alone; the audio manager gets the type as a
        /// float, e.g. Hand becomes 3. Interactables and items share the Hand type, so moving
        /// between them does not reapply the texture.
        /// </summary>
        private void ChangeCursor(CursorData pData)
        {
            if (_cursorType != pData.CursorType)
            {
                UnityEngine.Cursor.SetCursor(pData.Texture, pData.HotSpot, CursorMode.Auto);
                _cursorType = pData.CursorType;
                AudioManager.Instance.CusorType = (float)_cursorType;
            }
        }

        private void RefreshCursor()
        {
            switch (_cursorType)
            {
                case CursorType.Default:
                    UnityEngine.Cursor.SetCursor(_defaultCursor.Texture, _defaultCursor.HotSpot, CursorMode.Auto);
                    break;
                case CursorType.Inspect:
                    UnityEngine.Cursor.SetCursor(_inspectCursor.Texture, _inspectCursor.HotSpot, CursorMode.Auto);
                    break;
                case CursorType.Talk:
                    UnityEngine.Cursor.SetCursor(_talkCursor.Texture, _talkCursor.HotSpot, CursorMode.Auto);
                    break;
                case CursorType.Hand:
                    UnityEngine.Cursor.SetCursor(_handCursor.Texture, _handCursor.HotSpot, CursorMode.Auto);
                    break;
                case CursorType.Move:
                    UnityEngine.Cursor.SetCursor(_moveCursor.Texture, _moveCursor.HotSpot, CursorMode.Auto);
                    break;
            }
        }

        public async Task UpdateMouseChangeState(float pCheckTime = 1)
        {
        }

        /// <summary>
        /// Casts up to 200 units against the blocking layers and also hits trigger colliders;
        /// ObjectLooked ends up as the first hit object or null.
        /// </summary>
        private void Look(Vector2 pos)
        {
            if (Physics.Raycast(_camera.ScreenPointToRay(pos), out _hitInfo, 200, _blockingLookLayers, QueryTriggerInteraction.Collide))
            {
                GameObject lObject = _hitInfo.collider.gameObject;

                // Tests the hit object's layer bit against the look mask, e.g. an object on layer
                // 8 passes only if bit 1 << 8 = 256 is set.
                if ((_lookLayers.value & (1 << lObject.layer)) != 0)
                {
                    ObjectLooked = lObject;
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

        public override void CheckMouseHoverState(Vector2 pos, bool canvasHit)
        {
            // While the character is in dialog the cursor and the canvas flag are left as they
            // are.
            if (_character.Mode == OWHPlayerCharacter.PlayerMode.DIALOG)
            {
                return;
            }

            // Stored before looking so HandleAction can refuse to act while the pointer is over
            // UI.
            _cursorOnCanvas = canvasHit;

            if(_cursorOnCanvas)
            {
                ResetCursor();
                return;
            }

            Look(pos);
            // Components are checked in this order, so an object that is both an NPC and an
            // interactable shows the talk cursor; anything unmatched falls back to the default
            // cursor.
            if (ObjectLooked != null)
            {
                if (ObjectLooked.GetComponent<OWHAICharacter>())
                {
                    ChangeCursor(_talkCursor);
                }
                else if (ObjectLooked.GetComponent<IInteractable>() != null)
                {
                    ChangeCursor(_handCursor);
                    ResetInteractiveTrigger();
                }
                else if (ObjectLooked.TryGetComponent<StoryTextTrigger>(out var trigger))
                {
                    ChangeCursor(_inspectCursor);
                }
                else if (ObjectLooked.TryGetComponent<OWHItem>(out var _))
                {
                    ChangeCursor(_handCursor);
                }
                else
                {
                    ResetCursor();
                }
            }
            else
            {
                ResetCursor();
            }
        }

        protected override void HandleMouseExit()
        {

        }

        public override void HandleCameraRotate(Vector2 pPos)
        {
        }

        public override void HandleCameraRotateCancel()
        {
        }

        public override void HandleRightClick(Vector2 pos)
        {

        }

        public override void HandleJump()
        {
        }

        public override void HandleMooveCancel()
        {

        }

        public override void HandleMoove(Vector2 pMoove)
        {
        }


        public override async void HandleAction()
        {
            if (!_character.LockInput && !_cursorOnCanvas)
            {
                // The target is captured now because hover checks keep changing ObjectLooked while
                // this call waits for the previous action.
                var lObjectLookedAtActionStart = ObjectLooked;
                // This call's source becomes the current one before waiting, so any later call
                // cancels this one rather than the older one.
                var lActionCancel = new CancellationTokenSource();
                var lPreviousCancel = _actionCancel;
                _actionCancel = lActionCancel;
                if (lPreviousCancel != null)
                {
                    // Cancels the previous action and stops the agent.
                    lPreviousCancel.Cancel();
                    (_character.Controller as GroundedLivingController).StopAgent();
                }
                // Waits until the running action, if any, has ended before starting this one.
                await AsyncUtility.WaitUntil(() => !_actionRunning);
                // A newer call cancelled this one while it waited and now owns _actionCancel, so
                // this call only disposes its own source and returns without acting.
                if (lActionCancel.IsCancellationRequested)
                {
                    lActionCancel.Dispose();
                    return;
                }
                // Set before any awaited walk, so newer calls queue behind this one until it
                // clears.
                _actionRunning = true;
                LogManager.Input.Log("Handle Action");

                // With nothing looked at, the body is skipped and the flag is cleared straight
                // away.
                if (lObjectLookedAtActionStart != null)
                {

                    // Interactables act at once with no walk; triggers, NPCs and items make the
                    // character walk there first.
                    if (lObjectLookedAtActionStart.TryGetComponent<IInteractable>(out var lInteractable))
                    {
                        ChangeCursor(_defaultCursor);
                        lInteractable.Interaction();
                    }
                    else if (lObjectLookedAtActionStart.TryGetComponent<BaseTrigger>(out var lTrigger))
                    {
                        ChangeCursor(_defaultCursor);
                        // Only File and Inspect story triggers are walked to and fired; any other
                        // trigger just resets the cursor.
                        if (lTrigger is StoryTrigger lStoryTrigger && (lStoryTrigger.Type == StoryTrigger.StoryTriggerType.File || lStoryTrigger.Type == StoryTrigger.StoryTriggerType.Inspect))
                        {
                            // The destination stops short along the approach line by the player's
                            // agent radius plus 0.05, e.g. with a radius of 0.5 it is 0.55 units
                            // before the trigger's position.
                            Vector3 lDir = lTrigger.transform.position - _character.transform.position;
                            lDir.Normalize();
                            await (_character.Controller as GroundedLivingController).WaitGoToDestination(lTrigger.transform.position - lDir * (_character.GetComponent<UnityEngine.AI.NavMeshAgent>().radius + 0.05f));
                            // A newer action may cancel this one during the walk, in which case
                            // the trigger is not fired.
                            if (!lActionCancel.IsCancellationRequested)
                            {
                                lTrigger.Trigger(_characterController);
                            }
                        }
                    }
                    else if (lObjectLookedAtActionStart.TryGetComponent<OWHAICharacter>(out var lCharacter))
                    {
                        // For an NPC the gap is both agents' radii plus 0.05, e.g. 0.4 + 0.5 +
                        // 0.05 = 0.95 units before the NPC's position.
                        Vector3 lDir = lCharacter.transform.position - _character.transform.position;
                        lDir.Normalize();
                        await (_character.Controller as GroundedLivingController).WaitGoToDestination(lCharacter.transform.position - lDir * (lCharacter.GetComponent<UnityEngine.AI.NavMeshAgent>().radius + _character.GetComponent<UnityEngine.AI.NavMeshAgent>().radius + 0.05f));
                        if (!lActionCancel.IsCancellationRequested)
                        {
                            // Unlike triggers, the cursor resets only after an uncancelled walk,
                            // just before talking.
                            ChangeCursor(_defaultCursor);
                            _gameManager.TalkTo(lCharacter);
                        }
                    }
                    else if (lObjectLookedAtActionStart.TryGetComponent<OWHItem>(out var lItem))
                    {
                        Vector3 lDir = lItem.transform.position - _character.transform.position;
                        lDir.Normalize();
                        await (_character.Controller as GroundedLivingController).WaitGoToDestination(lItem.transform.position - lDir * (_character.GetComponent<UnityEngine.AI.NavMeshAgent>().radius + 0.05f));
                        if (!lActionCancel.IsCancellationRequested)
                        {
                            // Collection is awaited, so this action stays running and later calls
                            // keep waiting until the item is collected.
                            await _character.Collect(lItem);
                            ChangeCursor(_defaultCursor);
                        }
                    }
                    else
                    {
                        ChangeCursor(_defaultCursor);
                        // Any other target falls through to walking to the point under the last
                        // mouse position, recast against the blocking layers; that move is not
                        // awaited, so the action ends and the running flag clears while the
                        // character is still walking.
                        if (Physics.Raycast(_camera.ScreenPointToRay(_userInputController.LastMousePosition), out _hitInfo, 200, _blockingLookLayers, QueryTriggerInteraction.Collide))
                        {
                            (_character.Controller as GroundedLivingController).WaitGoToDestination(_hitInfo.point);
                        }
                    }
                }

                // Clearing this flag is what the waiting loop in a later HandleAction call is
                // watching for.
                _actionRunning = false;
                lActionCancel.Dispose();
                // Clears the shared source only if no newer call replaced it, so a superseded call
                // never drops the newer call's token.
                if (_actionCancel == lActionCancel)
                {
                    _actionCancel = null;
                }
            }
        }

        public override void HandlePrimaryHand()
        {
        }

        public override void HandleSecondaryHand()
        {
        }
        #endregion
        /// <summary>
        /// Used when the pointer is over UI or over nothing actionable.
        /// </summary>
        public void ResetCursor()
        {
            ChangeCursor(_defaultCursor);
            ResetInteractiveTrigger();
        }
    }  
}
