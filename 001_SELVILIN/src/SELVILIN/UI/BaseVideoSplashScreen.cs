/*
 * A splash screen that loads the addressable clip keyed "SplashScreen" in Awake and plays it.
 * Loading counts as finished once the video has started and then stopped, and user data and UI are
 * ready.
 */
using UnityEngine;
using UnityEngine.Video;
using SELVILIN.Async;
using System.Threading.Tasks;
using UnityEngine.AddressableAssets;

namespace SELVILIN.UI
{
    public class BaseVideoSplashScreen : BaseSplashScreen
    {
        [SerializeField] private VideoPlayer _videoPlayer;
        protected async void Awake()
        {
            _videoPlayer.clip = await Addressables.LoadAssetAsync<VideoClip>("SplashScreen").WaitAsyncOp();
            _videoPlayer.Play();
        }
        protected override async Task WaitForLoadsceneAsync()
        {
            // Waiting for playback to begin first keeps the following WaitWhile from passing at
            // once while the clip is still loading.
            await AsyncUtility.WaitUntil(() => _videoPlayer.isPlaying);
            await Task.WhenAll(WaitLoadUserAndUI(), AsyncUtility.WaitWhile(() => _videoPlayer.isPlaying));
        }
        public override void Continue()
        {
            if (_canBeStoped)
            {
                _videoPlayer.Stop();
                base.Continue();
            }
        }
    }
}
