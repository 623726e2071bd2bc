/*
 * A base for the game-side receiver of input, whose subclasses implement the Handle methods that
 * UserInputController calls for each gesture or action. Start takes the controller's single
 * instance, registers this manager with it, binds the controller's actions and listens for control
 * scheme changes. OnDestroy undoes these steps in the reverse order.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace SELVILIN.UserInputs
{
    /// <summary>
    /// The game's side of the user input: UserInputController forwards each gesture to one of the
    /// Handle methods. On Start the manager associates itself with the controller and binds the
    /// controller's actions to it; on destroy it unbinds and dissociates again.
    /// </summary>
    public abstract class BaseInputManager : MonoBehaviour
    {
        /// <summary>
        /// Set only in Start, so it stays null if the object is destroyed before Start runs, which
        /// is the case OnDestroy checks for.
        /// </summary>
        protected UserInputController _userInputController;

        protected virtual void Start()
        {
            _userInputController = UserInputController.Instance;
            // The manager is associated before the bind and dissociated only after the unbind, so
            // it stays registered with the controller for as long as the actions are bound.
            _userInputController.AssociatInputManager(this);
            _userInputController.BindControllerToInputManager();
            _userInputController.Input.onControlsChanged += OnControlsChanged;
        }

        protected virtual void OnDestroy()
        {
            if (_userInputController == null)
                return;
            _userInputController.Input.onControlsChanged -= OnControlsChanged;
            _userInputController.UnbindControllerToInputManager();
            _userInputController.DissociateInputManager();
        }

        /// <summary>
        /// Receives the PlayerInput each time its control scheme changes, through the subscription
        /// made in Start.
        /// </summary>
        protected abstract void OnControlsChanged(PlayerInput pInput);
        protected abstract void HandleMouseExit();

        public abstract void CheckMouseHoverState(Vector2 pPos, bool pCanvasHit);
        public abstract void HandleTap(Vector2 pPos);
        public abstract void HandleDoubleTap(Vector2 pPos);
        public abstract void HandleHoldRelease(Vector2 pPos);
        public abstract void HandleStartSwipe(Vector2 pPos);
        public abstract void HandleSwiping(Vector2 pPos);
        public abstract void HandleRightClick(Vector2 pPos);
        public abstract void HandleMiddleMouseHoldStart(Vector2 pPos);
        public abstract void HandleMiddleMouseHold(Vector2 pPos);
        public abstract void HandleMiddleMouseHoldEnd(Vector2 pPos);
        public abstract void HandleMoove(Vector2 pMoove);
        public abstract void HandleMooveCancel();
        public abstract void HandleCameraRotate(Vector2 pPos);
        public abstract void HandleCameraRotateCancel();
        public abstract void HandleJump();
        public abstract void HandleAction();
        public abstract void HandlePrimaryHand();
        public abstract void HandleSecondaryHand();
    }
}
