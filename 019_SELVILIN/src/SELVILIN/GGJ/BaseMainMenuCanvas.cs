/*
 * Drives the main menu: it shows the build version, starts the menu music and routes each button
 * to a scene change, the settings window, quitting or opening a web page. It subscribes to the
 * settings window's ActiveTrigger so the localized strip falls back to the welcome entry whenever
 * that window is hidden. Play loads the next build-index scene on top of the menu, finds its
 * LoadingScreen, unloads the menu and frees unused assets before a fixed new game is started.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Components;
using SELVILIN.User;
using SELVILIN.Async;
using UnityEngine.SceneManagement;
using SELVILIN.Extensions;
using SELVILIN.UI;
using UnityEngine.Rendering;

namespace SELVILIN.GGJ
{
    public class BaseMainMenuCanvas : MonoBehaviour
    {
        [Space(10)]
        [Header("GameObject ref")]
        [SerializeField] private TextMeshProUGUI _VesionTxt;
        [SerializeField] private LocalizeStringEvent _localizedStrip;

        [Space(10)]
        [Header("Scripts ref")]
        [SerializeField] private BaseSettingsMenu _settingsMenu;

        [Space(10)]
        [Header("LocalRef ref")]
        [SerializeField] private string _welcomeKey;
        [SerializeField] private string _settingsKey;
        [SerializeField] private string _followUsURL = "https://followus.example";

        private void Awake()
        {
            // A player version of 0.3 reads "V: 0.3".
            _VesionTxt.SetText("V: " + Application.version);
        }

        private void Start()
        {
            AudioManager.Instance.PlayMainMenuMusic();
            // Paired with the unsubscribe in OnDestroy so the settings menu keeps no handler
            // pointing at a destroyed canvas.
            _settingsMenu.ActiveTrigger += ResetStripText;

        }

        private void OnDestroy()
        {
            _settingsMenu.ActiveTrigger -= ResetStripText;
        }

        public async void OnPlayButtonClick()
        {
            _settingsMenu.CheckHide();
            var lCurrentScene = SceneManager.GetActiveScene();
            var lC = SceneManager.GetActiveScene();

            
            // The scene to load is the one after the menu in build order; a menu at index 0 loads
            // index 1.
            int asyncHandle = lC.buildIndex + 1;

            // Loaded additively before the menu is unloaded, because Unity refuses to unload the
            // only loaded scene.
            await SceneManager.LoadSceneAsync(asyncHandle, LoadSceneMode.Additive);

            Scene lHubScene = SceneManager.GetSceneByBuildIndex(asyncHandle);

            GameObject[] rootObjects = lHubScene.GetRootGameObjects();

            // The LoadingScreen is sought among the new scene's root objects, so that scene must
            // carry one there.
            var lLoadingScreen = rootObjects.GetComponentInEnumerable<LoadingScreen>();

            await SceneManager.UnloadSceneAsync(lCurrentScene);

            // Runs after the unload so the menu's assets no longer count as in use.
            await Resources.UnloadUnusedAssets();

            lLoadingScreen.StartNewGame(new NewGameSettings(SELVILIN.Story.StoryCharacter.CharacterEnum.Scare , StoryChapter.Chapter0, true, true));
        }

        public void OnSettingsButtonClick()
        {
            // True means the window was open and has just been closed, so the strip goes back to
            // the welcome entry instead of reopening it.
            if (_settingsMenu.CheckHide())
            {
                _localizedStrip.SetEntry(_welcomeKey);
                return;
            }
            _localizedStrip.SetEntry(_settingsKey);
            _settingsMenu.Display();
        }

        public void ResetStripText(bool pActive)
        {
            // Only the hide case is handled; on show the caller has already set the strip.
            if (!pActive)
            {
                _localizedStrip.SetEntry(_welcomeKey);
            }
        }

        public void OnCreditsBtnClick()
        {
            _settingsMenu.CheckHide();
        }

        public void OnBackButtonClick()
        {
        }

        public void OnQuitButtonClick()
        {
            Application.Quit();
        }

        public void OnFollowUsButtonClick()
        {
            Application.OpenURL(_followUsURL);
        }
    }
}
