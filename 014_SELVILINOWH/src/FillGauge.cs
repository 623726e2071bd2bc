using SELVILIN.Async;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

namespace SELVILIN.OWH
{
    public class FillGauge : MonoBehaviour
    {
        [SerializeField]
        protected float _duration = 1f;

        [SerializeField]
        protected Image _fillImg;

        protected CancellationTokenSource _cancellationTokenSource;

        /// <summary>
        /// Cancels a running fill animation and waits one frame so it can finish before a new one
        /// starts on the same image.
        /// </summary>
        public async Task SetValueAsync(float pFillValue)
        {
            if (_cancellationTokenSource != null)
            {
                _cancellationTokenSource.Cancel();
                await Awaitable.NextFrameAsync();
            }

            CancellationTokenSource lCts = _cancellationTokenSource = new CancellationTokenSource();

            // The cancel action is Complete, so a superseded animation is expected to jump to its
            // end value instead of stopping midway.
            await ImgAsync.FillUpdateAsync(_fillImg, pFillValue, _duration, cancelAtion: CancelAction.Complete, _cancellationTokenSource.Token);

            // Clears its own source after completion so the next call starts without waiting an
            // extra frame; a newer call's source stays for the call after it to cancel.
            if (_cancellationTokenSource == lCts)
                _cancellationTokenSource = null;
        }
    }
}
