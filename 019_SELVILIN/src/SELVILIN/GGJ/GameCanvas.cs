/*
 * Coordinates the in-game canvas by turning input actions and canvas visibility changes into menu
 * toggles, input routing and player-mode changes. Init must run first: it wires every canvas's
 * ActiveTrigger so that each show or hide recomputes which input maps, HUD buttons and virtual
 * mouse are live. OnEnable and OnDisable handle the input-action and player-event subscriptions.
 * The four menus open through TryOpenMenu, which closes any other open menu, saves the player mode
 * and switches the player to NPCTurn. When a menu closes, its ActiveTrigger reaches OnMenuReturn,
 * which restores the saved mode.
 */
using System;
using System.Threading.Tasks;
using SELVILIN.Async;
using SELVILIN.Extensions;
using SELVILIN.Localization;
using SELVILIN.OWH;
using SELVILIN.PlayerInputs;
using SELVILIN.Story;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;
using UnityEngine.UI;
using UserDataManager = SELVILIN.User.UserData;
using SELVILIN.UserInputs;
using TMPro;


namespace SELVILIN.GGJ
{
    public class GameCanvas : MonoBehaviour
    {
        [Space(10f)]
        [Header("GameObject ref")]
        [SerializeField] private GameManager _gameManager;
        [SerializeField] private ChangeSceneTransition _sceneTransition;
        [SerializeField] private BaseDialogWindow _dialogWindow;
        [SerializeField] private BaseSettingsMenu _settingMenu;
        [SerializeField] private InventoryCanvas _inventoryCanvas;
        [SerializeField] private GameObject _characterInfoFrameParent;
        [SerializeField] private OWHCharacterInfoFrame _characterInfoFrame;
        [SerializeField] private DiaryCanvas _diaryCanvas;
        [SerializeField] private OWHPlayerCharacter _player;
        [SerializeField] private TutorialFrame _tutorialFrame;
        [SerializeField] private MapCanvas _mapCanvas;
        [SerializeField] private SummaryCanvas _summaryCanvas;
        [SerializeField] private GameObject _helpShortcutsGo;
        [SerializeField] private TextMeshProUGUI _searchButtonTextHelp;
        [SerializeField] private InputActionControlSprite _searchButtonSpriteHelp;

        /// <summary>
        /// True while a scene transition, dialog, game menu, tutorial or summary is visible.
        /// UpdateControl then turns off the HUD action map and makes every HUD button
        /// non-interactable.
        /// </summary>
        private bool DisableHUD =>
            _sceneTransition.gameObject.activeSelf || _dialogWindow.gameObject.activeSelf || _gameMenuGo.activeSelf || _tutorialFrame.gameObject.activeSelf || _summaryCanvas.gameObject.activeSelf;

        /// <summary>
        /// The OWHUI action map is enabled only while the inventory canvas is visible.
        /// </summary>
        private bool EnableOWHUI =>
            _inventoryCanvas.gameObject.activeSelf;

        /// <summary>
        /// While a scene transition or the summary is visible, OnStart ignores the Start press.
        /// </summary>
        private bool DisableGameMenu =>
            _sceneTransition.gameObject.activeSelf || _summaryCanvas.gameObject.activeSelf;
        
        [Space(10f)]
        [Header("Input")]
        [SerializeField] private InputManager _inputManager;
        [SerializeField] private InputSystemUIInputModule _inputModule;

        /// <summary>
        /// Holds the selection from before the game menu opened, so that CloseGameMenu can restore
        /// it.
        /// </summary>
        private GameObject _lastSelected;

        [Space(10f)]
        [Header("HUD")]
        [SerializeField] private GameObject _hUD;
        [SerializeField] private Button[] _hUDActionButtons;

        [SerializeField] private GameObject _inventoryNewImgGo;
        [SerializeField] private GameObject _characterNewImgGo;
        [SerializeField] private GameObject _diaryNewImgGo;
        [SerializeField] private GameObject _mapNewImgGo;

        [Space(10f)]
        [Header("Game Menu")]
        [SerializeField] private GameObject _gameMenuFirstBtn;
        [SerializeField] private GameObject _gameMenuGo;

        [HeaderAttribute("GameEnding and associated keys")] 
        [SerializeField] private GameStateKeys[] _endingKeys;
        
        private UserInputController _inputController;
        public bool IsReady => _sceneTransition.IsReady;
        public bool InDialog => _dialogWindow.gameObject.activeSelf;

        /// <summary>
        /// Holds the menu opened through TryOpenMenu, compared by GameObject reference, or null
        /// when none is open.
        /// </summary>
        private GameObject _activeMenu;
        /// <summary>
        /// Holds the player mode to restore when the open menu closes.
        /// </summary>
        private OWHPlayerCharacter.PlayerMode _lastPlayerMode;
        /// <summary>
        /// Set only while TryOpenMenu swaps one menu for another. It stops a close during the swap
        /// from restoring the mode, and stops the new menu from overwriting the saved mode.
        /// </summary>
        private bool _preventPlayerModeReset;

        /// <summary>
        /// Covers everything in DisableHUD plus the four menus. UpdateControl uses it to suspend
        /// the input manager and the virtual mouse.
        /// </summary>
        public bool IsMenuActive =>
            DisableHUD || _inventoryCanvas.gameObject.activeSelf || _characterInfoFrameParent.activeSelf || _mapCanvas.gameObject.activeSelf || _diaryCanvas.gameObject.activeSelf;
        
        /// <summary>
        /// Prefix for the localization key of the search-button hint, for example
        /// "PlayerMode_Examine".
        /// </summary>
        public const string PLAYER_MODE_PREFIX_KEY = "PlayerMode_";
        
        /// <summary>
        /// Registers action handlers on the shared input controller and listens to player events.
        /// The last two calls bring the hint text and device state up to date now rather than
        /// waiting for the first event.
        /// </summary>
        private void OnEnable()
        {
            _inputController = UserInputController.Instance;
            _inputController.AddAction(nameof(UserInputController.InputActionEnum.Start), OnStart);
            _inputController.AddAction(nameof(UserInputController.InputActionEnum.Select), OnSelect);
            _inputController.AddAction(nameof(UserInputController.InputActionEnum.Inventory), OnInventory);
            _inputController.AddAction(nameof(UserInputController.InputActionEnum.Character), OnCharacterInfo);
            _inputController.AddAction(nameof(UserInputController.InputActionEnum.Journal), OnDiary);
            _inputController.AddAction(nameof(UserInputController.InputActionEnum.Map), OnMap);
            _inputController.Input.onControlsChanged += OnUpdateDevice;

            _player.OnPlayerModeChange += UpdateInvestigationText;
            
            _player.OnClueAdded += OnClueAdded;
            _player.OnNPCIntroduce += DisplayNewDiaryEntry;
            _player.OnItemAdded += DisplayNewItem;
            UpdateInvestigationText(_player.Mode);
            OnUpdateDevice(_inputController.Input);
        }

        /// <summary>
        /// Action handlers are removed only when the controller still has an Input.
        /// onControlsChanged is not removed here but in OnDestroy.
        /// </summary>
        private void OnDisable()
        {
            if (_inputController.Input != null)
            {
                _inputController.RemoveAction(nameof(UserInputController.InputActionEnum.Start), OnStart);
                _inputController.RemoveAction(nameof(UserInputController.InputActionEnum.Select), OnSelect);
                _inputController.RemoveAction(nameof(UserInputController.InputActionEnum.Inventory), OnInventory);
                _inputController.RemoveAction(nameof(UserInputController.InputActionEnum.Character), OnCharacterInfo);
                _inputController.RemoveAction(nameof(UserInputController.InputActionEnum.Journal), OnDiary);
                _inputController.RemoveAction(nameof(UserInputController.InputActionEnum.Map), OnMap);
            }

            if (_player != null)
            {
                _player.OnPlayerModeChange -= UpdateInvestigationText;
                _player.OnClueAdded -= OnClueAdded;
                _player.OnNPCIntroduce -= DisplayNewDiaryEntry;
                _player.OnItemAdded -= DisplayNewItem;
            }
        }

        /// <summary>
        /// The canvas listeners added by Init are removed here, not in OnDisable, so they stay
        /// active while this object is disabled.
        /// </summary>
        private void OnDestroy()
        {
            if (_inputController.Input != null)
            {
                _inputController.Input.onControlsChanged -= OnUpdateDevice;
            }

            RemoveCanvasesListeners();
        }

        #region Control
        /// <summary>
        /// Matches the bool signature of ActiveTrigger. The argument is ignored because the whole
        /// state is recomputed from current visibility.
        /// </summary>
        private void UpdateControl(bool pActive)
        {
            UpdateControl();
        }

        private void UpdateControl()
        {
            // Returns early when the method is reached before OnEnable has fetched the controller.
            if (_inputController == null)
            {
                return;
            }
            
            // Any open menu or overlay suspends the input manager so the world cannot be
            // controlled behind it.
            if (IsMenuActive)
            {
                _inputController.DeactivateInputManager();
                _inputManager.DeactiveVirtualMouseIfNeeded();
            }
            else
            {
                _inputController.ReactivateInputManager();
                _inputManager.ActiveVirtualMouseIfNeeded();
            }

            var hudEnable = !DisableHUD;
            // The map name must match the action asset. The same flag drives both the action map
            // and the on-screen buttons, so keyboard shortcuts and clicks are enabled together.
            _inputController.FindAndActivateActionMap("HUD", hudEnable);
            for (int i = 0; i < _hUDActionButtons.Length; i++)
            {
                _hUDActionButtons[i].interactable = hudEnable;
            }

            _inputController.FindAndActivateActionMap("OWHUI", EnableOWHUI);
        }
        
        private void OnStart(InputAction.CallbackContext ctx)
        {
            if (DisableGameMenu)
                return;

            if (!_gameMenuGo.activeSelf)
                OpenGameMenu();
            else
                CloseGameMenu();
        }
        
        private void OnSelect(InputAction.CallbackContext ctx)
        {
        }
        
        private void OnInventory(InputAction.CallbackContext ctx)
        {
            ChangeInventoryState();
        }

        private void OnCharacterInfo(InputAction.CallbackContext ctx)
        {
            ChangeCharacterInfoState();
        }
        
        private void OnDiary(InputAction.CallbackContext ctx)
        {
            ChangeDiaryState();
        }
        
        private void OnMap(InputAction.CallbackContext ctx)
        {
            LogManager.Input.Log("OnMap");
            ChangeMapState();
        }

        /// <summary>
        /// While a dialog is open, background clicks keep the current selection. When the dialog
        /// closes, the camera look is reset and background clicks deselect again.
        /// </summary>
        private void OnChangeActiveDialog(bool pActive)
        {
            ActivateExploration(!pActive);
            DeselectOnBackground(!pActive);
            UpdateControl();
        }

        private void DeselectOnBackground(bool pDeselect)
        {
            _inputModule.deselectOnBackgroundClick = pDeselect;
        }
        
        #endregion

        /// <summary>
        /// Maps the new mode to a different mode's name for the hint. For example, Talk gives
        /// "PlayerMode_Examine" and Examine gives "PlayerMode_Investigation".
        /// </summary>
        private void UpdateInvestigationText(OWHPlayerCharacter.PlayerMode pMode)
        {
            string mode;
            switch (pMode)
            {
                case OWHPlayerCharacter.PlayerMode.Examine:
                    mode = OWHPlayerCharacter.PlayerMode.Investigation.ToString();
                    break;
                case OWHPlayerCharacter.PlayerMode.Talk:
                    mode = OWHPlayerCharacter.PlayerMode.Examine.ToString();
                    break;
                case OWHPlayerCharacter.PlayerMode.Investigation:
                    mode = OWHPlayerCharacter.PlayerMode.Examine.ToString();
                    break;
                // Any other mode (None at the start, NPCTurn, Dialog) leaves the text as it is.
                default:
                    return;
            }
            var key = $"{PLAYER_MODE_PREFIX_KEY}{mode}";
            _searchButtonTextHelp.SetText(LocalizationManager.Instance.UI(key));
        }

        /// <summary>
        /// Returns false when pMenu is already the active menu, and callers then do nothing.
        /// Otherwise it closes the current menu through that menu's own toggle method. An unknown
        /// menu is only logged and is still replaced by pMenu.
        /// </summary>
        private bool TryOpenMenu(GameObject pMenu)
        {
            if (_activeMenu != null)
            {
                if (pMenu == _activeMenu)
                    return false;

                // If the closing menu fires its ActiveTrigger during this call, ResetActiveMenu
                // sees the flag and skips restoring the mode.
                _preventPlayerModeReset = true;
                if (_activeMenu == _inventoryCanvas.gameObject)
                    ChangeInventoryState();
                else if (_activeMenu == _characterInfoFrame.gameObject)
                    ChangeCharacterInfoState();
                else if (_activeMenu == _mapCanvas.gameObject)
                    ChangeMapState();
                else if (_activeMenu == _diaryCanvas.gameObject)
                    ChangeDiaryState();
                else
                    LogManager.Gameplay.LogError(nameof(TryOpenMenu), $"{_activeMenu} not handled.");
            }

            _activeMenu = pMenu;
            // The mode is saved before the switch to NPCTurn so that it can be restored when the
            // menu closes. A swap keeps the mode saved by the first menu.
            if (!_preventPlayerModeReset)
                _lastPlayerMode = _player.Mode;
            // Cleared at once, so the flag guards only this single swap.
            _preventPlayerModeReset = false;
            _player.SetMode(OWHPlayerCharacter.PlayerMode.NPCTurn);
            // NPCTurn is set on every open, including swaps, so the player cannot act while a menu
            // is shown.
            _inputManager.ResetCursor();

            return true;
        }

        /// <summary>
        /// Clears the active menu in every case, but restores the saved mode only when asked and
        /// not in the middle of a swap.
        /// </summary>
        private void ResetActiveMenu(bool pResetPlayerMode)
        {
            if (pResetPlayerMode && !_preventPlayerModeReset)
            {
                _player.SetMode(_lastPlayerMode);
            }

            _activeMenu = null;
        }

        /// <summary>
        /// Each call adds another set of handlers, so Init is meant to run once. Each of the four
        /// menus drives both UpdateControl and OnMenuReturn. The dialog uses OnChangeActiveDialog,
        /// which calls UpdateControl itself.
        /// </summary>
        private void AddCanvasesListeners()
        {
            _dialogWindow.ActiveTrigger += OnChangeActiveDialog;
            _sceneTransition.ActiveTrigger += UpdateControl;
            _settingMenu.ActiveTrigger += UpdateControl;
            
            _inventoryCanvas.ActiveTrigger += UpdateControl;
            _inventoryCanvas.ActiveTrigger+= OnMenuReturn;

            _tutorialFrame.ActiveTrigger += UpdateControl;

            _mapCanvas.ActiveTrigger += UpdateControl;
            _mapCanvas.ActiveTrigger += OnMenuReturn;
            
            _diaryCanvas.ActiveTrigger += UpdateControl;
            _diaryCanvas.ActiveTrigger += OnMenuReturn;
            
            _characterInfoFrame.ActiveTrigger += UpdateControl;
            _characterInfoFrame.ActiveTrigger += OnMenuReturn;
        }

        /// <summary>
        /// Each reference is checked separately because, during teardown, any of the serialized
        /// objects may already be destroyed.
        /// </summary>
        private void RemoveCanvasesListeners()
        {
            if (_dialogWindow != null)
                _dialogWindow.ActiveTrigger -= OnChangeActiveDialog;

            if (_sceneTransition != null)
                _sceneTransition.ActiveTrigger -= UpdateControl;

            if (_settingMenu != null)
                _settingMenu.ActiveTrigger -= UpdateControl;

            if (_inventoryCanvas != null)
            {
                _inventoryCanvas.ActiveTrigger -= UpdateControl;
                _inventoryCanvas.ActiveTrigger -= OnMenuReturn;
            }

            if (_tutorialFrame != null)
                _tutorialFrame.ActiveTrigger -= UpdateControl;

            if (_mapCanvas != null)
            {
                _mapCanvas.ActiveTrigger -= UpdateControl;
                _mapCanvas.ActiveTrigger -= OnMenuReturn;
            }

            if (_diaryCanvas != null)
            {
                _diaryCanvas.ActiveTrigger -= UpdateControl;
                _diaryCanvas.ActiveTrigger -= OnMenuReturn;
            }

            if (_characterInfoFrame != null)
            {
                _characterInfoFrame.ActiveTrigger -= UpdateControl;
                _characterInfoFrame.ActiveTrigger -= OnMenuReturn;
            }
        }

        /// <summary>
        /// Returns the first matching localization key, or an empty string when no entry has that
        /// state.
        /// </summary>
        private string GetKeyForEnding(GameManager.EndState pState)
        {
            for (int i = 0; i < _endingKeys.Length; i++)
            {
                if(pState == _endingKeys[i].State)
                    return _endingKeys[i].LocalizationKey;
            }

            return string.Empty;
        }
        
        /// <summary>
        /// A new clue and a newly introduced NPC both light the same diary badge.
        /// </summary>
        private void OnClueAdded(Clues.Clue pClue)
        {
            DisplayNewDiaryEntry();
        }

        /// <summary>
        /// The badge set here is cleared by ChangeDiaryState when the diary opens.
        /// </summary>
        public void DisplayNewDiaryEntry()
        {
            _diaryNewImgGo.SetActive(true);
        }

        public void DisplayNewItem()
        {
            _inventoryNewImgGo.SetActive(true);
        }

        public void DisplayCharacterChange()
        {
            _characterNewImgGo.SetActive(true);
        }

        public void DisplayNewLocation()
        {
            _mapNewImgGo.SetActive(true);
        }

        /// <summary>
        /// Only a true argument has an effect. Passing false leaves the camera as it is.
        /// </summary>
        public void ActivateExploration(bool pActive)
        {
            if (pActive)
                _player.ResetCameraLook();
        }

        /// <summary>
        /// Acts as a toggle. When the inventory is visible, closing is left to the canvas's
        /// CancelAction rather than hiding it here.
        /// </summary>
        public void ChangeInventoryState()
        {
            if (_inventoryCanvas.gameObject.activeSelf)
            {
                _inventoryCanvas.CancelAction();
                return;
            }

            if (!TryOpenMenu(_inventoryCanvas.gameObject)) return;
            _inventoryNewImgGo.SetActive(false);
            _inventoryCanvas.Show();
        }

        public void ChangeCharacterInfoState()
        {
            // Visibility is checked on the parent object, while _activeMenu records the frame's
            // own GameObject, which matches the comparison in TryOpenMenu.
            if (_characterInfoFrameParent.activeSelf)
            {
                _characterInfoFrameParent.SetActive(false);
                _characterInfoFrame.Hide();
                return;
            }

            if (!TryOpenMenu(_characterInfoFrame.gameObject)) return;
            _characterInfoFrame.Display(_player);
            _characterInfoFrameParent.SetActive(true);
            _characterNewImgGo.SetActive(false);
            // Gives the frame focus so that navigation input reaches it.
            EventSystem.current.SetSelectedGameObject(_characterInfoFrame.gameObject);
        }

        public void ChangeDiaryState()
        {
            if (_diaryCanvas.gameObject.activeSelf)
            {
                // Closing goes through the diary's OnDeactive, whose ActiveTrigger is expected to
                // reach OnMenuReturn.
                _diaryCanvas.OnDeactive();
                return;
            }

            if (!TryOpenMenu(_diaryCanvas.gameObject)) return;

            _diaryNewImgGo.SetActive(false);
            _diaryCanvas.OnActive();
        }

        public void ChangeMapState()
        {
            if (_mapCanvas.gameObject.activeSelf)
            {
                _mapCanvas.OnReturnBtnClick();
                return;
            }

            if (!TryOpenMenu(_mapCanvas.gameObject)) return;

            _mapNewImgGo.SetActive(false);
            // The map opens on the level's current location.
            _mapCanvas.Open(_gameManager.Level.CurrentLocation);
        }

        /// <summary>
        /// async void, so callers cannot await it. The selection is saved only after the game state
        /// has changed, and before focus moves to the menu's first button.
        /// </summary>
        public async void OpenGameMenu()
        {
            await _gameManager.SetGameState(SELVILIN.Extensions.GameState.Menu);
            EventSystem eventSystem = EventSystem.current;
            _lastSelected = eventSystem.currentSelectedGameObject;
            eventSystem.SetSelectedGameObject(_gameMenuFirstBtn);

            _gameMenuGo.SetActive(true);
            // _gameMenuGo has no ActiveTrigger, so input routing must be refreshed by hand after
            // it is activated.
            UpdateControl();
        }
        
        public async void CloseGameMenu()
        {
            // Runs in the reverse order of OpenGameMenu: hide and restore focus first, then change
            // the game state, then refresh the input routing.
            _gameMenuGo.SetActive(false);
            EventSystem.current.SetSelectedGameObject(_lastSelected);
            await _gameManager.SetGameState(SELVILIN.Extensions.GameState.Exploration);

            UpdateControl();
        }

        /// <summary>
        /// Switches the player to Talk, closes the dialog, fades out with the ending text and shows
        /// the summary. Focus moves to the summary only once the transition object has become
        /// inactive.
        /// </summary>
        public async Task FinishGame(GameManager.EndState pState, string pPlayedTime)
        {
            _player.SetMode(OWHPlayerCharacter.PlayerMode.Talk);
            _inputManager.ResetCursor();
            
            await _dialogWindow.Close();
            _inputManager.DeactiveVirtualMouseIfNeeded();

            // If no ending key matches, an empty key is passed to the UI lookup.
            await _sceneTransition.TextFadeOut(LocalizationManager.Instance.UI(GetKeyForEnding(pState)));

            // Background clicks stop deselecting, so the summary keeps its selection.
            DeselectOnBackground(false);
            _summaryCanvas.Show(_player, pState, pPlayedTime);
            
            await AsyncUtility.WaitWhile(() => _sceneTransition.gameObject.activeSelf);
            _summaryCanvas.Select();
        }

        public void ReturnToMainMenu()
        {
            AudioManager.Instance.PlayBackToGame();
            _gameManager.ReturnToMainMenu();
        }

        public void OpenSettingMenu()
        {
            // The settings menu is displayed only when CheckHide returns false.
            if (!_settingMenu.CheckHide())
                _settingMenu.Display();
        }
        
        public void Quit()
        {
            _gameManager.Quit();
        }

        /// <summary>
        /// async void: the listeners and the map are set up at once, but the UpdateControl call
        /// waits until the input manager reports ready.
        /// </summary>
        public async void Init()
        {
            _dialogWindow.SetFontScale(UserDataManager.Instance.Pref.Options.UITextScale);
            AddCanvasesListeners();

            _mapCanvas.Init(this, _gameManager.Level);
            await AsyncUtility.WaitUntil(() => _inputManager.IsReady);
            UpdateControl();
        }

        /// <summary>
        /// Activating the GameObject runs OnEnable if it was inactive, which subscribes to input
        /// and player events.
        /// </summary>
        public void StartGame(OWHPlayerCharacter pPlayer, params OWHAICharacter[] pNpcs)
        {
            _diaryCanvas.Init();
            _mapCanvas.SetPawns(pPlayer, pNpcs);
            gameObject.SetActive(true);
        }

        private void UpdateControlSprite(string pSearchInput)
        {
            var sprite = _inputController.ControlSpriteMap.GetControlSprite(pSearchInput);
            _searchButtonSpriteHelp.SetSprite(sprite);
        }

        private void OnUpdateDevice(PlayerInput pPlayerInput)
        {
        }

        //For catch input. Display HUD
        public void DisplayHUD()
        {
            _hUD.SetActive(true);
        }

        /// <summary>
        /// Shows the start text at once and completes after a fixed two seconds, independent of the
        /// transition.
        /// </summary>
        public Task PlayNewGameStartTransition()
        {
            _sceneTransition.ShowImmediately(LocalizationManager.Instance.UI("StartTransition"));
            return AsyncUtility.WaitForSeconds(2);
        }

        public void ShowBlackScreenImmediately()
        {
            _sceneTransition.ShowImmediately();
        }

        public Task TransitionFadeOut()
        {
            return _sceneTransition.FadeOut();
        }

        /// <summary>
        /// Passes 1f to UpdateMouseChangeState after switching inspection.
        /// </summary>
        public void SwipeTalkOrExamine()
        {
            _gameManager.SwitchInspection();
            _inputManager.UpdateMouseChangeState(1f);
        }

        /// <summary>
        /// The player enters Investigation mode only after the location change has completed.
        /// </summary>
        public async Task SelectMapLocation(InvestigationSpaceLocation pLocation)
        {
            await _gameManager.SelectMapLocation(pLocation);
            await _player.SetMode(OWHPlayerCharacter.PlayerMode.Investigation);
        }

        /// <summary>
        /// Only hide events (false) act, restoring the mode that was saved when the menu opened.
        /// </summary>
        public void OnMenuReturn(bool pState)
        {
            if (pState) return;

            ResetActiveMenu(true);
        }

        /// <summary>
        /// Plays the map travel first, then covers the screen with the location name. The map is
        /// deactivated only once the transition reports the screen as hidden.
        /// </summary>
        public async Task MapMove(InvestigationSpaceLocation pLocation, OWHCharacter[] pCharacters)
        {
            LogManager.Gameplay.Log("Map Move");
            await _mapCanvas.Travel(pLocation, pCharacters);

            _sceneTransition.Show(LocalizationManager.Instance.UI(pLocation.KeyText), false);
            await AsyncUtility.WaitUntil(() => _sceneTransition.HidedScreen);

            _mapCanvas.OnDeactive();
        }

        /// <summary>
        /// The characters are moved only while the transition covers the screen.
        /// </summary>
        public async Task MoveTransition(InvestigationSpaceLocation pLocation, OWHCharacter[] pCharacters)
        {
            _sceneTransition.Show(LocalizationManager.Instance.UI(pLocation.KeyText), false);
            await AsyncUtility.WaitUntil(() => _sceneTransition.HidedScreen);

            _gameManager.Level.Moove(pLocation, pCharacters);
        }

        /// <summary>
        /// Completes when the transition GameObject becomes inactive.
        /// </summary>
        public Task WaitTransition()
        {
            return AsyncUtility.WaitWhile(() => _sceneTransition.gameObject.activeSelf);
        }

        public Task CloseDialogWindow()
        {
            return _dialogWindow.Close();
        }

        /// <summary>
        /// The flag is inverted: true hides the HUD.
        /// </summary>
        public void Hide(bool pHide)
        {
            _hUD.SetActive(!pHide);
        }
    }
}
