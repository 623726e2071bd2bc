/*
 * Base for splash screens. On Start it optionally arms a one-shot any-button handler, awaits the
 * subclass's loading task, then loads the scene a fixed build-index offset after the active one.
 * Subclasses combine WaitLoadUserAndUI with their own display. Continue cancels the shared token
 * source, which exists only when skipping is allowed.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using SELVILIN.Async;
using SELVILIN.Localization;
using SELVILIN.User;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Utilities;
using UnityEngine.SceneManagement;

namespace SELVILIN.UI
{
    public abstract class BaseSplashScreen : MonoBehaviour
    {
        [SerializeField] protected bool _canBeStoped = true;
        [SerializeField] protected int _nextSceneIndex = 1;
        IDisposable _continueOnPress;
        protected CancellationTokenSource _cts;

        protected abstract Task WaitForLoadsceneAsync();
        protected virtual async void Start()
        {
            if (_canBeStoped)
            {
                _cts = new CancellationTokenSource();
                // CallOnce invokes Continue on the first button press only. The returned handle is
                // disposed in OnDestroy so the listener does not outlive this object.
                _continueOnPress = InputSystem.onAnyButtonPress.CallOnce(ctrl => Continue());
            }
            await WaitForLoadsceneAsync();
            WhenLoadingFinish();
        }
        protected async Task WaitLoadUserAndUI()
        {
            // Polls until both singletons report ready.
            await AsyncUtility.WaitUntil(() => UserData.Instance.IsReady && LocalizationManager.Instance.UIIsReady);
        }
        protected virtual void WhenLoadingFinish()
        {
            // For example, with active build index 0 and _nextSceneIndex 1, build index 1 is
            // loaded.
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + _nextSceneIndex);
        }
        protected void OnDestroy()
        {
            _continueOnPress?.Dispose();
        }
        public virtual void Continue()
        {
            _cts.Cancel();
        }
    }
}
