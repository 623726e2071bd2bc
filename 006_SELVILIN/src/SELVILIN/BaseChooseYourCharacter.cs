/*
 * Runs a character-selection screen as an abstract base that keeps one chosen character, animates
 * it walking to and from a display spot, and then launches the next scene. Each character's
 * CharacterSelectable calls SelectCharacter or DeSelectCharacter, and these route through
 * CharacterChoose to the generic versions that do the work. The _isSelecting flag locks the screen
 * while a chosen character is still walking, so IsSelectable and IsSelected both refuse it until
 * the walk ends. The subclass supplies character lookup, the info and confirm frames, and
 * SendStartGameData. Start must run before OnDestroy, because Start sets the PlayerInput that
 * OnDestroy unsubscribes from.
 */
using SELVILIN.Async;
using System;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace SELVILIN
{
    public abstract class BaseChooseYourCharacter : MonoBehaviour
    {
        [SerializeField] protected Camera _camera;
        [SerializeField] protected Selectable _confirmBtnSelectable;
        [SerializeField] protected EventSystem _eventSystem;
        [SerializeField] private string _walkingAnimationParameterName = "IsWalking";
        [SerializeField] private string _walkingAnimationName = "Walking";
        [SerializeField] private string _standingAnimationParameterName = "IdleStanding";
        [SerializeField] private Transform _selectedTransform;
        [SerializeField] private Transform _choosedTransform;
        [SerializeField] private Image _fadeImage;
        /// <summary>
        /// Build index loaded additively by LaunchGame; _previousBuildIndex is loaded in single
        /// mode by the main-menu button.
        /// </summary>
        [SerializeField] private int _nextSceneBuildIndex = 2;
        [SerializeField] private int _previousBuildIndex = 1;

        /// <summary>
        /// True from the start of SelectCharacter until the character reaches _selectedTransform;
        /// while it is true, submits and cancels on any character are rejected.
        /// </summary>
        private bool _isSelecting = false;
        private PlayerInput _playerInput;
        /// <summary>
        /// Set as LaunchGame begins so that further confirm clicks cannot start a second load.
        /// </summary>
        private bool _hasLaunchGame = false;

        public abstract BaseCharacterChoose CurrentSelectedCharacter { get; protected set; }
        public abstract GameObject DefaultSelectedCharacter { get; }

        /// <summary>
        /// Gives the default character focus at once, so a gamepad can navigate without any pointer
        /// input.
        /// </summary>
        protected virtual void Start()
        {
            AudioManager.Instance.PlayMainMenuMusic();
            AudioManager.Instance.EnterCharacterScreen();

            _playerInput = PlayerInput.GetPlayerByIndex(0);
            _playerInput.onControlsChanged += OnControlsChanged;
            _eventSystem.SetSelectedGameObject(DefaultSelectedCharacter);
        }

        private void OnDestroy()
        {
            _playerInput.onControlsChanged -= OnControlsChanged;
        }

        #region Contoller Management

        /// <summary>
        /// A gamepad needs a focused object to navigate from, so it gets the default character back
        /// when nothing is chosen and nothing has focus. Other schemes have focus cleared so that
        /// the pointer raycast drives hover instead. Both branches act only while no character is
        /// chosen, so the confirm button keeps focus after a choice.
        /// </summary>
        private void OnControlsChanged(PlayerInput playerInput)
        {
            if (playerInput.currentControlScheme == "Gamepad") /// Gamepad
            {
                if (CurrentSelectedCharacter == null)
                {
                    if (_eventSystem.currentSelectedGameObject == null)
                    {
                        _eventSystem.SetSelectedGameObject(DefaultSelectedCharacter);
                    }
                }
            }
            else /// Keyboard, Mouse or else support device
            {
                if (CurrentSelectedCharacter == null)
                {
                    _eventSystem.SetSelectedGameObject(null);
                }
            }
        }

        #endregion

        #region Character Abstract Methods

        protected abstract BaseCharacterController CharacterController(int pIndex);
        protected abstract BaseCharacterChoose CharacterChoose(int pIndex);
        protected abstract BaseCharacterChoose CharacterChoose(BaseCharacterController pCharacter);

        protected abstract Task DisplayConfirmCharacter();
        protected abstract Task HideConfirmCharacter();

        protected abstract void OnCharacterHoover<T>(T pChar) where T : BaseCharacterChoose;

        public abstract Task DisplayCharacterInfo(BaseCharacterController pCharacter);
        public abstract Task HideCharacterInfo();

        #endregion

        /// <summary>
        /// Async void, reached only through OnConfirmBtnClick, and it expects a chosen character.
        /// The active menu scene is captured before the additive load so that this scene, not the
        /// new one, is later unloaded. The fade and the scene load run while the character waits
        /// 0.75 s of real time and then walks to _choosedTransform. Only after the walk, the fade
        /// and the load all finish are the menu scene and unused assets released. The loaded scene
        /// then receives the start data.
        /// </summary>
        private async void LaunchGame()
        {
            _hasLaunchGame = true;
            AudioManager.Instance.PlayLaunchGameAudio();

            Scene lMenuScene = SceneManager.GetActiveScene();
            AsyncOperation lLoadingScene = SceneManager.LoadSceneAsync(_nextSceneBuildIndex, LoadSceneMode.Additive);
            Task lImageFade = ImgAsync.FadeOutAsync(_fadeImage, 2, 50);

            await AsyncUtility.WaitForSecondsRealtime(0.75f);

            await Task.WhenAll(CurrentSelectedCharacter.Controller.MoveAndSetRotation(_choosedTransform, false), lImageFade);

            await lLoadingScene;

            await SceneManager.UnloadSceneAsync(lMenuScene);
            await Resources.UnloadUnusedAssets();
            // The scene is looked up by build index after the menu scene is gone, so the next
            // scene is the one found.
            SendStartGameData(SceneManager.GetSceneByBuildIndex(_nextSceneBuildIndex));
        }

        protected abstract void SendStartGameData(Scene pLoadingScene);

        #region Character Choice

        /// <summary>
        /// Selects, holds the pose for pTime seconds of real time (not scaled by timeScale), then
        /// walks the character back.
        /// </summary>
        public async Task TestCharacter(int pIndex, float pTime)
        {
            await SelectCharacter(pIndex);
            await AsyncUtility.WaitForSecondsRealtime(pTime);
            await DeSelectCharacter(pIndex);
        }
        /// <summary>
        /// Each overload maps an index or a controller to its choose entry and forwards it to the
        /// generic version below.
        /// </summary>
        public Task SelectCharacter(int pIndex)
        {
            return SelectCharacter(CharacterChoose(pIndex));
        }
        public Task DeSelectCharacter(int pIndex)
        {
            return DeSelectCharacter(CharacterChoose(pIndex));
        }

        public Task SelectCharacter(BaseCharacterController pCharacter)
        {
            return SelectCharacter(CharacterChoose(pCharacter));
        }
        public Task DeSelectCharacter(BaseCharacterController pCharacter)
        {
            return DeSelectCharacter(CharacterChoose(pCharacter));
        }

        public Task SelectCharacter(BaseCharacterChoose pCharacter)
        {
            return SelectCharacter<BaseCharacterChoose>(pCharacter);
        }
        public Task DeSelectCharacter(BaseCharacterChoose pCharacter)
        {
            return DeSelectCharacter<BaseCharacterChoose>(pCharacter);
        }

        /// <summary>
        /// Fails while any selection animation runs. With nothing chosen, the left side of the
        /// comparison is null, so any non-null controller passes. With a choice made, only other
        /// characters pass.
        /// </summary>
        public bool IsSelectable(BaseCharacterController pController)
        {
            return _isSelecting == false && CurrentSelectedCharacter?.Controller != pController;
        }

        /// <summary>
        /// True only for the chosen character, and only once its walk to the display spot has
        /// finished.
        /// </summary>
        public bool IsSelected(BaseCharacterController pController)
        {
            return _isSelecting == false && CurrentSelectedCharacter?.Controller == pController;
        }

        /// <summary>
        /// Returns silently if the screen is locked or this character is already chosen.
        /// </summary>
        public async Task SelectCharacter<T>(T pCharacterChoose) where T : BaseCharacterChoose
        {
            if (IsSelectable(pCharacterChoose.Controller) == false)
            {
                return;
            }
            if (CurrentSelectedCharacter != null && CurrentSelectedCharacter != pCharacterChoose)
            {
                // The cancel event goes through the previous character's handler so that it walks
                // back and re-enables its own collider; it is sent before the lock, which the
                // handler's IsSelected check would refuse.
                ExecuteEvents.Execute(CurrentSelectedCharacter.Controller.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.cancelHandler);
            }
            // The lock and the new choice are recorded before the first await, so a second submit
            // during the animation fails IsSelectable.
            _isSelecting = true;
            CurrentSelectedCharacter = pCharacterChoose;

            await DisplayCharacterInfo(pCharacterChoose.Controller);

            BaseCharacterController lController = pCharacterChoose.Controller;

            // The walking parameter is raised and its animator state reached before standing is
            // set. The character then moves to _selectedTransform, the lock is released, and only
            // after that does the confirm frame appear.
            lController.SetAnimationParameter(_walkingAnimationParameterName, true);
            await lController.WaitAnimatorTransition(_walkingAnimationName);
            lController.SetAnimationParameter(_standingAnimationParameterName, true);

            await lController.MoveAndSetRotationAsync(_selectedTransform, false, 0.5f);
            _isSelecting = false;

            await DisplayConfirmCharacter();
        }
        /// <summary>
        /// Clears the choice first and does not check the lock. The confirm frame is hidden before
        /// the info frame, and then the character walks back to its own OriginTransform.
        /// </summary>
        public async Task DeSelectCharacter<T>(T pCharacterChoose) where T : BaseCharacterChoose
        {
            CurrentSelectedCharacter = null;

            await HideConfirmCharacter();
            await HideCharacterInfo();

            BaseCharacterController lController = pCharacterChoose.Controller;

            lController.SetAnimationParameter(_walkingAnimationParameterName, true);
            // The wait for the walking state starts before the standing parameter is cleared, and
            // it is awaited after.
            Task lWalkAnim = lController.WaitAnimatorTransition(_walkingAnimationName);
            lController.SetAnimationParameter(_standingAnimationParameterName, false);
            await lWalkAnim;
            await lController.MoveAndSetRotationAsync(pCharacterChoose.OriginTransform, false, 0.5f);

            // After the walk back, gamepad focus returns to the default character, unless another
            // character was chosen during the walk.
            if (_playerInput.currentControlScheme == "Gamepad")
            {
                if (CurrentSelectedCharacter == null)
                {
                    _eventSystem.SetSelectedGameObject(DefaultSelectedCharacter);
                }
            }
            
        }

        #endregion

        #region UI Callbacs

        public void OnConfirmBtnClick()
        {
            if (_hasLaunchGame == false)
            {
                LaunchGame();
            }
        }
        /// <summary>
        /// Sends a cancel to the chosen character, so its CharacterSelectable.OnCancel deselects it
        /// and re-enables its collider. It needs a current choice.
        /// </summary>
        public void OnBackBtnClick()
        {
            ExecuteEvents.Execute(CurrentSelectedCharacter.Controller.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.cancelHandler);
        }
        /// <summary>
        /// Stops the ambiance and leaves the character-screen audio state before a non-additive
        /// load replaces this scene.
        /// </summary>
        public void OnMainMenuBtnClick()
        {
            AudioManager.Instance.StopAmbiance();
            AudioManager.Instance.ExitCharacterScreen();

            SceneManager.LoadScene(_previousBuildIndex);
        }

        #endregion
    }
}
