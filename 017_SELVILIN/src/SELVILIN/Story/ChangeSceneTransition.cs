/*
 * Runs a full-screen transition made of a black image and a text, driven by awaited fade helpers
 * that take a shared cancellation token. Activate and Deactivate bracket each sequence: they
 * toggle the object, disable and then re-enable the cached EventSystem, and report the state
 * through ActiveTrigger. Show, FadeOut and TextFadeOut each replace _cancel, and Cancel trips
 * whichever source is current. When Show or FadeOut is cancelled, its catch block waits until some
 * caller reads HidedScreen while the screen is hidden; only then does the finally block
 * deactivate.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using SELVILIN.Async;
using SELVILIN.Extensions;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Utilities;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace SELVILIN.Story
{
    public class ChangeSceneTransition : UnityEngine.MonoBehaviour, IActiveGoTrigger
    {
        [UnityEngine.SerializeField]
        private float _blackFadeTime;
        [UnityEngine.SerializeField]
        private int _blackFadeIteration;
        [UnityEngine.SerializeField]
        private float _textFadeTime;
        [UnityEngine.SerializeField]
        private int _textFadeIteration;
        [UnityEngine.SerializeField]
        private float _readTime;
        [UnityEngine.SerializeField]
        private TextMeshProUGUI _text;
        [UnityEngine.SerializeField]
        private Image _blackImage;

        private CancellationTokenSource _cancel;
        private bool _hidedScreen;
        /// <summary>
        /// Set only by the HidedScreen getter and cleared only by Show. The catch blocks in Show
        /// and FadeOut wait on it.
        /// </summary>
        private bool _hidedCatch; //To avoid to go in the catch block forever
        private EventSystem _eventSyst;
        private IDisposable _deactivationInput;

        public bool IsReady { get; private set; }
        public Action<bool> ActiveTrigger { get; set; }
        /// <summary>
        /// Reading this while _hidedScreen is true has a side effect: it sets _hidedCatch, which
        /// releases a pending catch-block wait. Polling it therefore controls when a cancelled
        /// transition finishes.
        /// </summary>
        public bool HidedScreen
        {
            get
            {
                if (_hidedScreen)
                {
                    _hidedCatch = true;
                }

                return _hidedScreen;
            }
        }
        private void Awake()
        {
            // The transition starts inactive and fully transparent. IsReady becomes true only
            // after this reset.
            gameObject.SetActive(false);
            _text.alpha = 0;
            _blackImage.color = _blackImage.color.SetAplha(0);
            IsReady = true;
        }

        private void OnDestroy()
        {
            _deactivationInput?.Dispose();
        }

        /// <summary>
        /// The text fade and then the image fade run in order. A cancellation between or after them
        /// becomes an OperationCanceledException, so callers handle both the same way in their
        /// catch.
        /// </summary>
        private async Task FadeOutInternal()
        {
            await TextMeshProAsync.FadeInAsync(_text, _blackFadeTime, _textFadeIteration, CancelAction.Throw, _cancel.Token);
            if (_cancel.IsCancellationRequested)
            {
                throw new OperationCanceledException();
            }
            await ImgAsync.FadeInAsync(_blackImage, _blackFadeTime, _blackFadeIteration, CancelAction.Throw, _cancel.Token);
            if (_cancel.IsCancellationRequested)
            {
                throw new OperationCanceledException();
            }
        }

        /// <summary>
        /// The current EventSystem is cached when one exists; otherwise the earlier cached one is
        /// kept. Deactivate re-enables the cached instance, so UI input stays blocked only while
        /// the transition is shown.
        /// </summary>
        private void SetEventSystem()
        {
            if (EventSystem.current != null)
            {
                _eventSyst = EventSystem.current;
            }
            if (_eventSyst != null)
            {
                _eventSyst.enabled = false;
            }
        }

        private void Activate()
        {
            SetEventSystem();
            gameObject.SetActive(true);
            ActiveTrigger?.Invoke(true);
        }

        public void Deactivate(bool pIsInstantaneous = true)
        {
            if (_eventSyst != null)
            {
                _eventSyst.enabled = true;
            }
            // Non-instantaneous mode leaves the object visible and subscribes to any button press,
            // which calls the instantaneous path. The earlier subscription is disposed first so
            // handlers do not pile up.
            if (!pIsInstantaneous)
            {
                _deactivationInput?.Dispose();
                _deactivationInput = InputSystem.onAnyButtonPress.Call(ctrl => Deactivate());
            }
            else
            {
                _deactivationInput?.Dispose();
                _deactivationInput = null;
                _hidedScreen = false;
                gameObject.SetActive(false);
                ActiveTrigger?.Invoke(false);
            }
        }

        public async Task BlackFadeOut()
        {
            Activate();
            await ImgAsync.FadeOutAsync(_blackImage, _blackFadeTime, _blackFadeIteration);
            // The screen counts as hidden only after the image fade has been awaited.
            _hidedScreen = true;
        }

        /// <summary>
        /// A new token source each call, as in Show and FadeOut, so it also runs first.
        /// </summary>
        public async Task TextFadeOut(string pText)
        {
            _cancel = new ();
            Activate();
            _text.SetText(pText);
            // These fades use CancelAction.Resume and there is no try/catch here. Cancellation
            // only shortens the steps, and the method always ends in Deactivate(false), which
            // waits for a key press.
            await ImgAsync.FadeOutAsync(_blackImage, _blackFadeTime, _blackFadeIteration, CancelAction.Resume, _cancel.Token);
            _hidedScreen = true;
            await TextMeshProAsync.FadeOutAsync(_text, _textFadeTime, _textFadeIteration, CancelAction.Resume, _cancel.Token);
            await AsyncUtility.WaitForSecondsOrCancel(_readTime, _cancel.Token);
            Deactivate(false);
        }

        public async Task FadeOut()
        {
            // _hidedCatch is not reset here. If a previous Show or HidedScreen read left it true,
            // the catch wait ends at once.
            _cancel = new ();
            try
            {
                await FadeOutInternal();
            }
            catch //no issue here
            {
                _hidedScreen = true;
                _blackImage.color = _blackImage.color.SetAplha(0);
                _text.alpha = 0;
                // Blocks until HidedScreen is read, so the finally-block Deactivate cannot hide
                // the object before the caller has seen the hidden state.
                await AsyncUtility.WaitUntil(() => _hidedCatch);
            }
            finally
            {
                // Runs on both success and cancellation, closing the transition instantly.
                Deactivate();
            }
        }

        public void ShowImmediately()
        {
            AudioManager.Instance.PlayFadeTransition();
            Activate();
            _blackImage.color = _blackImage.color.SetAplha(1);
            _hidedScreen = true;
        }

        public void ShowImmediately(string pText)
        {
            // The text is set opaque before the shared overload activates the object and sets the
            // black image opaque.
            _text.SetText(pText); 
            _text.alpha = 1;
            ShowImmediately();
        }

        public async Task Show(string pText, bool pFinishOnBlack = false)
        {
            Activate();
            _text.SetText(pText);
            _cancel = new ();
            // Cleared so that the catch wait below needs a fresh read of HidedScreen from this
            // run.
            _hidedCatch = false;
            try
            {
                AudioManager.Instance.PlayFadeTransition();
                await ImgAsync.FadeOutAsync(_blackImage, _blackFadeTime, _blackFadeIteration, CancelAction.Throw, _cancel.Token);
                if (_cancel.IsCancellationRequested)
                {
                    throw new OperationCanceledException();
                }
                _hidedScreen = true;
                await TextMeshProAsync.FadeOutAsync(_text, _textFadeTime, _textFadeIteration, CancelAction.Throw, _cancel.Token);
                if (_cancel.IsCancellationRequested)
                {
                    throw new OperationCanceledException();
                }

                if (_cancel.IsCancellationRequested)
                {
                    throw new OperationCanceledException();
                }
                await AsyncUtility.WaitForSecondsOrCancel(_readTime, _cancel.Token);
                if (_cancel.IsCancellationRequested)
                {
                    throw new OperationCanceledException();
                }
                await FadeOutInternal();
            }
            catch //no issue here
            {
                _hidedScreen = true;
                _blackImage.color = _blackImage.color.SetAplha(pFinishOnBlack ? 1 : 0);
                _text.alpha = pFinishOnBlack ? 1 : 0;
                await AsyncUtility.WaitUntil(() => _hidedCatch);
            }
            finally
            {
                Deactivate();
            }
        }

        /// <summary>
        /// Does nothing before any fade has started.
        /// </summary>
        public void Cancel()
        {
            _cancel?.Cancel();
        }

        public void OnActive()
        {
            ActiveTrigger?.Invoke(true);
        }

        public void OnDeactive()
        {
            ActiveTrigger?.Invoke(false);
        }
    }
}
