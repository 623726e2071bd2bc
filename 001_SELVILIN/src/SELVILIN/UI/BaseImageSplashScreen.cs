/*
 * A splash screen that fades out an image and then holds it for a reading delay. Meanwhile the
 * base class waits for user data and localized UI, and the next scene loads only after both tasks
 * complete. When skipping is allowed, a key press cancels the shared token that the fade observes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Threading.Tasks;
using SELVILIN.Async;

namespace SELVILIN.UI
{
    public class BaseImageSplashScreen : BaseSplashScreen
    {
        [SerializeField] private Image _image;
        [SerializeField] private float _fadeDuration;
        [SerializeField] private int _fadeIteration;
        [SerializeField] private float _readDuration;
        async Task DisplayImageFadeOut()
        {
            // _cts is null when skipping is disabled, so the default, never-cancelled token is
            // passed instead. The reading wait after the fade takes no token at all.
            await ImgAsync.FadeOutAsync(_image, _fadeDuration, _fadeIteration, CancelAction.Stop, _cts?.Token ?? default);
            await AsyncUtility.WaitForSecondsRealtime(_readDuration);
        }
        protected override async Task WaitForLoadsceneAsync()
        {
            await Task.WhenAll(WaitLoadUserAndUI(), DisplayImageFadeOut());
        }
        public override void Continue()
        {
            if (_canBeStoped)
            {
                _cts.Cancel();
                base.Continue();
            }
        }
    }
}
