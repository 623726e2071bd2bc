/*
 * Shows a loading screen while an Addressables scene loads additively, then waits for any button
 * press to leave it. The three public entry points record what to load, the game scene with
 * optional new-game settings or a save, or the character selection scene, and call StartLoad,
 * which activates the object and starts the logo blink and the load without awaiting either.
 * WaitLoading fills the progress bar, then either prepares the game manager or finds the scene
 * activator, and finally shows the continue text. Continue is hooked to any button press in Awake
 * and acts only once that text is visible; it unloads the loading scene, then either starts the
 * game state or activates the scene activator.
 */
using SELVILIN.Async;
using System;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem.Utilities;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace SELVILIN.UI
{
    public class LoadingScreen : MonoBehaviour
    {
        [Header("GameObject")]
        [SerializeField]
        private GameObject _continueText;
        [SerializeField]
        private Image _logoSprite;
        [SerializeField]
        private Image _progressBar;
        [Header("Variables")]
        private CancellationTokenSource _cancelAnimation = new CancellationTokenSource();
        /// <summary>
        /// Any-button subscription; disposed on the first accepted continue and on destroy.
        /// </summary>
        private IDisposable _continueOnPress;
        private object _save;
        private NewGameSettings _newGameSettings = null;
        private string _nextSceneName;
        private GameObject _sceneActivator;
        /// <summary>
        /// Continue and WaitLoading compare against this name to choose the game-start path; any
        /// other name takes the scene activator path.
        /// </summary>
        public static string GAME_SCENE_NAME = "Game";
        public static string CHOOSE_YOUR_CHARACTER_SCENE_NAME = "ChooseCharacter";

        public void AddProgress()
        {
            
        }

        private void Awake()
        {
            // Presses arrive from the start of the load, but Continue ignores them until the
            // continue text is active.
            _continueOnPress = UnityEngine.InputSystem.InputSystem.onAnyButtonPress.Call(ctrl => Continue());
        }

        private void OnDestroy()
        {
            _continueOnPress?.Dispose();
            _cancelAnimation?.Cancel();
        }

        public void StartNewGame(NewGameSettings pStartSettings)
        {
            _newGameSettings = pStartSettings;
            _nextSceneName = GAME_SCENE_NAME;
            StartLoad();
        }

        public void LoadGameSave(object pSave)
        {
            _save = pSave;
            _nextSceneName = GAME_SCENE_NAME;
            StartLoad();
        }

        public void StartChooseCharacter()
        {
            _nextSceneName = CHOOSE_YOUR_CHARACTER_SCENE_NAME;
            StartLoad();
        }

        private void StartLoad()
        {
            // If the object starts inactive, this activation is also what runs Awake and registers
            // the button hook.
            gameObject.SetActive(true);
            BlinkLogo();
            WaitLoading();
        }

        private async void Continue()
        {
            // Presses before loading ends do nothing, since WaitLoading shows the continue text
            // only as its last step.
            if (_continueText.activeSelf)
            {
                // Disposed before the awaits below, so further presses can't start a second
                // continue while this one is in progress.
                _continueOnPress?.Dispose();
                _cancelAnimation.Cancel();
                await SceneManager.UnloadSceneAsync("LoadingScreen");
                await Resources.UnloadUnusedAssets();
                if (_nextSceneName == GAME_SCENE_NAME)
                {
                    AudioManager.Instance.StopMainMenuMusic();
                    // During loading the game was already moved to SC1_CHA1 and on to
                    // INVESTIGATION; continuing sets it to START.
                    await GameManager.Instance.SetGameState(SELVILIN.Extensions.GameState.START);
                }
                else
                {
                    // Hands over to the loaded scene's activator; this reference is null if
                    // WaitLoading found none.
                    _sceneActivator.SetActive(true);
                }
            }
        }

        private async Task WaitLoading()
        {

            _progressBar.fillAmount = 0;
            // Turns off the current UI event system when loading starts.
            EventSystem.current.enabled = false;
            // Additive loading keeps the loading screen up while the next scene arrives.
            var lAsyncScene = Addressables.LoadSceneAsync(_nextSceneName, UnityEngine.SceneManagement.LoadSceneMode.Additive);
            while (!lAsyncScene.IsDone)
            {
                // PercentComplete runs from 0 to 1, the same range as fillAmount, and is sampled
                // once per fixed update.
                _progressBar.fillAmount = lAsyncScene.PercentComplete;
                await AsyncUtility.WaitForFixedUpdate;
            }
            var lScene = lAsyncScene.Result.Scene;
            var lGameObjects = lScene.GetRootGameObjects();
            AudioManager.Instance.transform.SetParent(null);
            if (_nextSceneName == GAME_SCENE_NAME)
            {
                // The game manager belongs to the newly loaded scene, so its instance may only
                // appear after loading; start settings are passed only for a new game.
                await AsyncUtility.WaitUntil(() => GameManager.Instance != null);
                if (_newGameSettings != null)
                {
                    GameManager.Instance.StartSettings = _newGameSettings;
                }
                await GameManager.Instance.SetGameState(SELVILIN.Extensions.GameState.SC1_CHA1);
                // The bar fills and the continue text appears only after the game reaches
                // INVESTIGATION.
                await AsyncUtility.WaitUntil(() => GameManager.Instance.State == SELVILIN.Extensions.GameState.INVESTIGATION);
            }
            else
            {
                // Takes the first root object named exactly SceneActivator; Continue later sets it
                // active.
                for (int i = 0; i < lGameObjects.Length; i++)
                {
                    if (lGameObjects[i].name == "SceneActivator")
                    {
                        _sceneActivator = lGameObjects[i];
                        break;
                    }
                }
                if(_sceneActivator == null)
                {
                    // The error is only logged; the bar still fills and the continue text still
                    // appears.
                    LogManager.Error.LogError("Null Activator", "No Scene Activator found in this scene have you name it \"SceneActivator\"? It's required");
                }
            }
            _progressBar.fillAmount = 1;
            _continueText.SetActive(true);
        }

        /// <summary>
        /// Alternates fade-in and fade-out with the same arguments until cancelled; the check
        /// between them means a cancel during fade-in skips the fade-out.
        /// </summary>
        private async Task BlinkLogo()
        {
            while (!_cancelAnimation.IsCancellationRequested)
            {
                await _logoSprite.FadeInAsync(1, 20, CancelAction.Break, _cancelAnimation.Token);
                if (_cancelAnimation.IsCancellationRequested) return;
                await _logoSprite.FadeOutAsync(1, 20, CancelAction.Break, _cancelAnimation.Token);
            }
        }
    }
}
