/*
 * Sits between the input system's PlayerInput and the game's BaseInputManager: it keeps one
 * persistent instance, tracks the active control scheme, and redraws registered control sprites to
 * match. It also turns raw action callbacks into calls on the associated manager. Touch runs as a
 * small state machine: a press off the UI starts a swipe check, movement past MinSwipeDistance
 * turns it into a swipe, and release or a tap ends it. The forwarding handlers call the manager
 * with no null check, so one must be associated while they are bound.
 * UnbindControllerToInputManager removes the same handlers that BindControllerToInputManager adds.
 */
using System;
using System.Collections.Generic;
using SELVILIN.Async;
using SELVILIN.PlayerInputs;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Interactions;
using UnityEngine.InputSystem.LowLevel;
using UnityEngine.InputSystem.Users;
using UnityEngine.UI;

namespace SELVILIN.UserInputs
{
    public class UserInputController : MonoBehaviour
    {
        public enum ControlSchemeType
        {
            Unknown,
            KeyboardAndMouse,
            Gamepad,
            Mobile
        }

        /// <summary>
        /// Set by the first instance to wake; any later instance destroys its own game object.
        /// </summary>
        public static UserInputController Instance;

        public PlayerInput Input
        {
            get { return _input; }
        }

        public int PlayerIndex
        {
            get { return _input.playerIndex; }
        }

        public ControlMapSprites ControlSpriteMap { get; private set; }

        public Vector2 LastTouchPosition { get; private set; }
        public bool IsSwipping { get; private set; }
        public Vector2 LastMousePosition { get; private set; }
        public Vector2 LastReleasePosition { get; private set; }

        /// <summary>
        /// Raycasters that CanvasRayCastHit tests; they are filled from outside, so with none
        /// registered no press counts as being on the UI.
        /// </summary>
        public List<GraphicRaycaster> GraphicRaycasters { get; private set; } = new List<GraphicRaycaster>();

        public ControlSchemeType CurrentSchemeType { get; private set; }

        public bool IsGamepad => CurrentSchemeType == ControlSchemeType.Gamepad;
        public bool IsKeyboard => CurrentSchemeType == ControlSchemeType.KeyboardAndMouse;
        public bool IsMobile => CurrentSchemeType == ControlSchemeType.Mobile;

        /// <summary>
        /// Each name goes through ToString to look up an action of the same name, so renaming a
        /// member requires renaming the matching action.
        /// </summary>
        public enum InputActionEnum
        {
            PrimaryPosition,
            RightMouseClick,
            PrimaryContact,
            PrimaryTap,
            Moove,
            Jump,
            Action,
            PrimaryHand,
            SecondaryHand,
            Start,
            Select,
            Inventory,
            Character,
            Journal,
            Map
        }



        /// <summary>
        /// Compared against PlayerInput.currentControlScheme, so these must match the scheme names
        /// exactly.
        /// </summary>
        public const string GAMEPAD_CONTROL_SCHEME_NAME = "Gamepad";
        public const string KEYBOARD_CONTROL_SCHEME_NAME = "KeyboardAndMouse";
        public const string MOBILE_CONTROL_SCHEME_NAME = "Mobile";



        [SerializeField]
        private PlayerInput _input;
        [SerializeField]
        private KeyboardAndMouseSprite _keyBoardAndMouseSprites;
        [SerializeField]
        private GamepadSprites[] _gamePadSprites;
        [SerializeField]
        private MobileSprites _mobileSprites;

        private BaseInputManager _baseInputManager;

        /// <summary>
        /// Stands for "no touch position recorded yet"; SwipeCheck and DeactivateInputManager both
        /// rely on it.
        /// </summary>
        private static Vector2 VECTOR2_ZERO;

        /// <summary>
        /// True when the current press began over a UI graphic, which suppresses taps and swipes;
        /// RightClick and MiddleMouseHoldStart also overwrite it.
        /// </summary>
        private bool _startTouchOnUI;
        /// <summary>
        /// Set when a touch becomes a swipe and cleared when the next touch begins, so TapScreen
        /// still sees it when the touch's end is handled before the tap.
        /// </summary>
        private bool _touchSwiped;
        /// <summary>
        /// Sprites that UpdateAllControlSprites redraws whenever the scheme changes.
        /// </summary>
        private readonly List<BaseControlSprite<InputActionEnum>> _controlsSprites =
            new List<BaseControlSprite<InputActionEnum>>();

        private bool _holding;


        /// <summary>
        /// Delay, in real-time seconds, before a keyboard move release is passed on.
        /// </summary>
        [SerializeField]
        private float _cancelMoveTime = 0.05f;

        /// <summary>
        /// True while a keyboard move cancel waits out _cancelMoveTime; a new move clears it, so
        /// the wait ends without cancelling.
        /// </summary>
        private bool _pendingCancelMoove;

        /// <summary>
        /// Distance, in the units PrimaryPosition reports, that a touch must travel from its
        /// recorded point before it counts as a swipe.
        /// </summary>
        public const float MinSwipeDistance = 25f;
        
        public const string INPUT_MANAGER_ACTION_MAP = "InputManager";

        public void AssociatInputManager(BaseInputManager baseInputManager)
        {
            _baseInputManager = baseInputManager;
        }

        public void DissociateInputManager()
        {
            _baseInputManager = null;
        }

        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
                VECTOR2_ZERO = Vector2.zero;
                DontDestroyOnLoad(gameObject);
                // Subscribes before the direct OnControlsChanged call, so the starting scheme and
                // every later change go through the same path.
                _input.onControlsChanged += OnControlsChanged;
                InitializeControllers();
                OnControlsChanged(_input);
            }
            else
            {
                // Destroys the duplicate's whole game object, not only this component.
                Destroy(gameObject);
            }
        }
        public void InitializeControllers()
        {
            // A non-zero value makes the input user system report activity on devices that are not
            // paired to any user.
            InputUser.listenForUnpairedDeviceActivity = 1;
            // A lambda subscription cannot be removed later, so each call to this method adds
            // another logger.
            InputSystem.onDeviceChange += (device, change) =>
            {
                switch (change)
                {
                    case InputDeviceChange.Added:
                        LogManager.Input.Log("New device added :" + device.name);
                        break;

                    case InputDeviceChange.Disconnected:
                        LogManager.Input.Log("device Disconnected " + device.name);
                        break;

                    case InputDeviceChange.Reconnected:
                        LogManager.Input.Log("device Reconnected " + device.name);
                        break;

                    case InputDeviceChange.Removed:
                        LogManager.Input.Log("device Removed " + device.name);
                        break;
                    default:
                        break;
                }
            };
        }


        /// <summary>
        /// Because this is async void, callers cannot await it; automatic scheme switching stays
        /// off only until the next frame.
        /// </summary>
        public async void LockCursor()
        {
            _input.neverAutoSwitchControlSchemes = true;
            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;
            await Awaitable.NextFrameAsync();// @Hack we Swap back to our actual scheme since if we're swapping to keyboard because we are hiding our mouse
                                             // IF we immediately swap to gamepad scheme again due to input
                                             // We should catch it here svoid few weird mind stuff made where we end be in weird bugs due to the "on control changed" callback
            _input.neverAutoSwitchControlSchemes = false;
        }

        public void UnLockCursor()
        {
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }

        public void UnLockCursorIfGamePad()
        {
            if (IsGamepad)
                UnLockCursor();
        }
        public void LockCursorIfGamePad()
        {
            if (IsGamepad)
                LockCursor();
        }


        private void OnControlsChanged(PlayerInput pPlayerInput)
        {
            LogManager.Input.Log("Controls scheme change " + pPlayerInput.currentControlScheme);

            if (pPlayerInput.currentControlScheme == GAMEPAD_CONTROL_SCHEME_NAME)
            {
                // Gamepads look up a sprite set by a fixed device name and fall back to the first
                // entry.
                ControlSpriteMap = GamePadSprites("xbox");

                // Locks the cursor only while the input manager map is disabled; otherwise the
                // cursor state is left as it is.
                if (!_input.actions.FindActionMap(INPUT_MANAGER_ACTION_MAP).enabled)
                    LockCursor();
                 
                CurrentSchemeType = ControlSchemeType.Gamepad;
            }
            else if (pPlayerInput.currentControlScheme == KEYBOARD_CONTROL_SCHEME_NAME)
            {
                ControlSpriteMap = _keyBoardAndMouseSprites;
                UnLockCursor();
                CurrentSchemeType = ControlSchemeType.KeyboardAndMouse;
            }
            else if (pPlayerInput.currentControlScheme == MOBILE_CONTROL_SCHEME_NAME)
            {
                // Mobile leaves the cursor untouched.
                ControlSpriteMap = _mobileSprites;
                CurrentSchemeType = ControlSchemeType.Mobile;
            }

            // An unrecognised scheme keeps the previous sprite map and scheme type, but the
            // sprites are still refreshed here.
            UpdateAllControlSprites();
        }

        /// <summary>
        /// Returns the entry whose DeviceName matches or, when none does, the first entry, so the
        /// array must hold at least one entry.
        /// </summary>
        private ControlMapSprites GamePadSprites(string deviceName)
        {
            for (int x = 0; x < _gamePadSprites.Length; x++)
            {
                if (deviceName == _gamePadSprites[x].DeviceName)
                    return _gamePadSprites[x];
            }
            return _gamePadSprites[0];
        }

        public void UpdateAllControlSprites()
        {
            for (int x = 0; x < _controlsSprites.Count; x++)
            {
                ControlSpriteMap.UpdateControlSprite(_controlsSprites[x],
                    GetControlPathFromAction(_controlsSprites[x].InputAction.ToString()));
            }
        }

        public void UpdateControlSprite(InputActionControlSprite controlSprite)
        {
            ControlSpriteMap.UpdateControlSprite(controlSprite,
                GetControlPathFromAction(controlSprite.InputAction.ToString()));
        }

        /// <summary>
        /// The collection is enumerated twice, once to store it and once to draw it, so it must
        /// yield the same items both times.
        /// </summary>
        public void AddControlSprites(IEnumerable<InputActionControlSprite> col)
        {
            _controlsSprites.AddRange(col);

            foreach (InputActionControlSprite controlSprite in col)
            {
                ControlSpriteMap.UpdateControlSprite(controlSprite,
                    GetControlPathFromAction(controlSprite.InputAction.ToString()));
            }
        }

        public void RemoveControlSprites(IEnumerable<InputActionControlSprite> col)
        {
            foreach (InputActionControlSprite controlSprite in col)
            {
                // Remove drops one matching entry per call, so a sprite added twice stays
                // registered once.
                _controlsSprites.Remove(controlSprite);
            }
        }

        private string GetControlPathFromAction(string action)
        {
            // Uses the binding that belongs to the current scheme; an action with no binding in it
            // gives -1, and the sprite then gets a null path.
            int bindingIndex = _input.actions[action].GetBindingIndex(_input.currentControlScheme);
            if (bindingIndex < 0)
                return null;
            // Only the control path output is kept; the display string and the layout name are
            // discarded.
            _input.actions[action].GetBindingDisplayString(
                bindingIndex, out string deviceLayoutName,
                out var controlPath);

            return controlPath;
        }


        /// <summary>
        /// Subscribes to performed only; the started and canceled phases cannot be reached through
        /// this helper.
        /// </summary>
        public void AddAction(string inputActionName, Action<InputAction.CallbackContext> action)
        {
            _input.actions[inputActionName].performed += action;
        }

        public void RemoveAction(string inputActionName, Action<InputAction.CallbackContext> action)
        {
            _input.actions[inputActionName].performed -= action;
        }


        /// <summary>
        /// C# event subscriptions stack, so calling this twice without an unbind makes each handler
        /// run twice per event.
        /// </summary>
        public void BindControllerToInputManager()
        {
            _input.actions["PrimaryContact"].started += StartTouchScreen;
            _input.actions["PrimaryContact"].canceled += EndTouchScreen;
            _input.actions["PrimaryTap"].performed += TapScreen;
            _input.actions["PrimaryPosition"].performed += CheckMousePosition;
            _input.actions["RightMouseClick"].performed += RightClick;
            _input.actions["MiddleMouseHold"].performed += MiddleMouseHoldStart;
            _input.actions["MiddleMouseHold"].canceled += MiddleMouseHoldEnd;

            _input.actions["Moove"].performed += MoovePerformed;
            _input.actions["Moove"].canceled += MooveCanceled;

            _input.actions["CameraRotate"].performed += CameraRotate;
            _input.actions["CameraRotate"].canceled += CameraRotateCancel;

            _input.actions["Jump"].started += Jump;
            _input.actions["Action"].started += Action;

            _input.actions["PrimaryHand"].started += PrimaryHand;
            _input.actions["SecondaryHand"].started += SecondaryHand;
        }
        public void UnbindControllerToInputManager()
        {
            _input.actions["PrimaryContact"].started -= StartTouchScreen;
            _input.actions["PrimaryContact"].canceled -= EndTouchScreen;
            _input.actions["PrimaryTap"].performed -= TapScreen;
            _input.actions["PrimaryPosition"].performed -= CheckMousePosition;
            _input.actions["RightMouseClick"].performed -= RightClick;
            _input.actions["MiddleMouseHold"].performed -= MiddleMouseHoldStart;
            _input.actions["MiddleMouseHold"].canceled -= MiddleMouseHoldEnd;

            _input.actions["Moove"].performed -= MoovePerformed;
            _input.actions["Moove"].canceled -= MooveCanceled;

            _input.actions["CameraRotate"].performed -= CameraRotate;
            _input.actions["CameraRotate"].canceled -= CameraRotateCancel;

            _input.actions["Jump"].started -= Jump;
            _input.actions["Action"].started -= Action;

            _input.actions["PrimaryHand"].started -= PrimaryHand;
            _input.actions["SecondaryHand"].started -= SecondaryHand;

        }

        public void DeactivateInputManager()
        {
            FindAndActivateActionMap(INPUT_MANAGER_ACTION_MAP, false);
            // Clearing the touch position makes the next SwipeCheck treat the touch as having no
            // start point.
            LastTouchPosition = VECTOR2_ZERO;
        }
        public void ReactivateInputManager()
        {
            FindAndActivateActionMap(INPUT_MANAGER_ACTION_MAP, true);
        }
        /// <summary>
        /// NavigationUI leaves the pointer and buttons to the UI (the input manager map is off);
        /// Gameplay hands them back to the input manager.
        /// </summary>
        public void SwitchInputMode(InputMode pMode)
        {
            if (pMode == InputMode.NavigationUI)
                DeactivateInputManager();
            else
                ReactivateInputManager();
        }
        /// <summary>
        /// The map must exist, because FindActionMap returns null for an unknown name.
        /// </summary>
        public void FindAndActivateActionMap(string pActionMap, bool pActive)
        {
            if (pActive)
                _input.actions.FindActionMap(pActionMap).Enable();
            else
                _input.actions.FindActionMap(pActionMap).Disable();
        }
        
        /// <summary>
        /// Refreshes hover state from the current pointer position without waiting for the pointer
        /// to move.
        /// </summary>
        public void UpdateMouseHoverState()
        {
            CheckMouseHoverState(_input.actions["PrimaryPosition"].ReadValue<Vector2>());
        }


        #region Callback Methods
        private void StartTouchScreen(InputAction.CallbackContext ctx)
        {
            _touchSwiped = false;
            _startTouchOnUI = CanvasRayCastHit();

            // A press on the UI records no position and starts no swipe check.
            if (!_startTouchOnUI)
            {
                LastTouchPosition = _input.actions["PrimaryPosition"].ReadValue<Vector2>();
                _input.actions["PrimaryPosition"].performed += SwipeCheck;
            }
        }

        private void EndTouchScreen(InputAction.CallbackContext ctx)
        {
            LastReleasePosition = _input.actions["PrimaryPosition"].ReadValue<Vector2>();
            IsSwipping = false;
            // Removes both swipe handlers, since the touch may end in either the checking stage or
            // the swiping stage.
            _input.actions["PrimaryPosition"].performed -= Swiping;
            _input.actions["PrimaryPosition"].performed -= SwipeCheck;
            if (_holding)
            {
                _holding = false;
                _baseInputManager.HandleHoldRelease(LastTouchPosition);
            }
        }

        private void TapScreen(InputAction.CallbackContext ctx)
        {
            // Example: a press off the UI that never moved more than MinSwipeDistance reaches here
            // with both flags false.
            if (!_startTouchOnUI && !_touchSwiped)
            {
                // A multi-tap is forwarded only when its count reaches two; a plain tap is
                // forwarded as a single tap at the last recorded touch position.
                if (ctx.interaction is MultiTapInteraction)
                {
                    if ((ctx.interaction as MultiTapInteraction).tapCount == 2)
                    {
                        _baseInputManager.HandleDoubleTap(LastTouchPosition);
                    }
                }
                else if (ctx.interaction is TapInteraction)
                {
                    _baseInputManager.HandleTap(LastTouchPosition);
                }
            }
        }

        private void SwipeCheck(InputAction.CallbackContext ctx)
        {
            // A zero position means there is no start point yet, so the first move event becomes
            // the start point instead of being measured.
            if (LastTouchPosition != VECTOR2_ZERO)
            {
                // Example: from (100, 100), a move to (115, 120) is exactly 25 away and does not
                // qualify; a move to (120, 120) is about 28.3 away and starts a swipe.
                if ((ctx.ReadValue<Vector2>() - LastTouchPosition).magnitude > MinSwipeDistance)
                {
                    IsSwipping = true;
                    _touchSwiped = true;
                    LastTouchPosition = ctx.ReadValue<Vector2>();

                    _baseInputManager.HandleStartSwipe(LastTouchPosition);
                    // Swaps the handlers, so later position updates go to Swiping and the
                    // threshold is not checked again during this touch.
                    _input.actions["PrimaryPosition"].performed += Swiping;
                    _input.actions["PrimaryPosition"].performed -= SwipeCheck;

                }
            }
            else
            {
                LastTouchPosition = ctx.ReadValue<Vector2>();
            }
        }

        private void Swiping(InputAction.CallbackContext ctx)
        {
            LastTouchPosition = ctx.ReadValue<Vector2>();

            _baseInputManager.HandleSwiping(LastTouchPosition);
        }

        private void RightClick(InputAction.CallbackContext ctx)
        {
            _startTouchOnUI = CanvasRayCastHit();

            // A right click is ignored over the UI or during a swipe.
            if (!_startTouchOnUI && !IsSwipping)
            {
                _baseInputManager.HandleRightClick(LastMousePosition);
            }
        }

        private void MiddleMouseHoldStart(InputAction.CallbackContext ctx)
        {
            _startTouchOnUI = CanvasRayCastHit();

            if (!_startTouchOnUI && !IsSwipping)
            {
                _baseInputManager.HandleMiddleMouseHoldStart(LastMousePosition);
                // While the button is held, every pointer move reports the hold at
                // LastMousePosition, which CheckMousePosition keeps current from the same action.
                _input.actions["PrimaryPosition"].performed += MiddleMouseHold;
            }
        }
        private void MiddleMouseHold(InputAction.CallbackContext ctx)
        {
            _baseInputManager.HandleMiddleMouseHold(LastMousePosition);
        }
        private void MiddleMouseHoldEnd(InputAction.CallbackContext ctx)
        {
            _baseInputManager.HandleMiddleMouseHoldEnd(LastMousePosition);
            _input.actions["PrimaryPosition"].performed -= MiddleMouseHold;
        }

        private void CheckMousePosition(InputAction.CallbackContext ctx)
        {
            CheckMouseHoverState(ctx.ReadValue<Vector2>());
        }

        private void CheckMouseHoverState(Vector2 pMousePosition)
        {
            LastMousePosition = pMousePosition;
            // Passes the position together with whether the pointer is over a UI graphic.
            _baseInputManager.CheckMouseHoverState(LastMousePosition, CanvasRayCastHit());
        }


        private void CameraRotate(InputAction.CallbackContext ctx)
        {
            _baseInputManager.HandleCameraRotate(ctx.ReadValue<Vector2>());
        }

        private void CameraRotateCancel(InputAction.CallbackContext ctx)
        {
            _baseInputManager.HandleCameraRotateCancel();
        }

        private bool CanvasRayCastHit()
        {
            // Builds a new pointer event with no event system on each call; results accumulate
            // across raycasters, and the first raycaster that adds a hit ends the loop.
            List<RaycastResult> results = new List<RaycastResult>();
            PointerEventData pointerEvent = new PointerEventData(null);
            pointerEvent.position = _input.actions["PrimaryPosition"].ReadValue<Vector2>();
            for (int x = 0; x < GraphicRaycasters.Count; x++)
            {
                GraphicRaycasters[x].Raycast(pointerEvent, results);
                if (results.Count > 0)
                    return true;
            }
            return false;
        }

        private void MoovePerformed(InputAction.CallbackContext ctx)
        {
            // A new move drops any keyboard cancel that is still waiting.
            _pendingCancelMoove = false;
            _baseInputManager.HandleMoove(ctx.ReadValue<Vector2>());
        }

        private void MooveCanceled(InputAction.CallbackContext ctx)
        {
            // Only keyboard releases are delayed; other devices cancel at once.
            if (ctx.control.device is Keyboard)
            {
                PendingCancelMoove();
            }
            else
            {
                _baseInputManager.HandleMooveCancel();
            }
        }

        private async void PendingCancelMoove()
        {
            // A cancel that is already waiting is not restarted, so repeated releases share one
            // delay.
            if (!_pendingCancelMoove)
            {
                _pendingCancelMoove = true;
                await AsyncUtility.WaitForSecondsRealtime(_cancelMoveTime);
                // Example: release at 0 s and press again at 0.03 s; MoovePerformed clears the
                // flag, so nothing is cancelled at 0.05 s.
                if (_pendingCancelMoove)
                {
                    _baseInputManager.HandleMooveCancel();
                    _pendingCancelMoove = false;
                }
            }
        }



        private void Jump(InputAction.CallbackContext ctx)
        {
            _baseInputManager.HandleJump();
        }

        private void Action(InputAction.CallbackContext ctx)
        {
            _baseInputManager.HandleAction();
        }

        private void PrimaryHand(InputAction.CallbackContext ctx)
        {
            _baseInputManager.HandlePrimaryHand();
        }
        private void SecondaryHand(InputAction.CallbackContext ctx)
        {
            _baseInputManager.HandleSecondaryHand();
        }
        #endregion Callback Methods
    }
}
