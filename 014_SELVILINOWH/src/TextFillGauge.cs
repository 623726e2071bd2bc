/*
 * Adds a text readout to the fill gauge, animated by swapping through a list of strings. All three
 * animation methods, including the inherited SetValueAsync, share one cancellation source.
 * Starting any of them cancels the one in progress and waits a frame before it begins.
 */
using SELVILIN.Async;
using System.Threading;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;

namespace SELVILIN.OWH
{
    public class TextFillGauge : FillGauge
    {
        [SerializeField]
        private TextMeshProUGUI _text;

        public async Task SetTextAsync(string[] pText)
        {
            if (_cancellationTokenSource != null)
            {
                _cancellationTokenSource.Cancel();
                await Awaitable.NextFrameAsync();
            }

            CancellationTokenSource lCts = _cancellationTokenSource = new CancellationTokenSource();

            await TextMeshProAsync.SwapTexts(_text, pText, _duration, cancelAtion: CancelAction.Complete, _cancellationTokenSource.Token);

            if (_cancellationTokenSource == lCts)
                _cancellationTokenSource = null;
        }

        public virtual async Task SetTextAndValueAsync(string[] pText, float pFillValue)
        {
            if (_cancellationTokenSource != null)
            {
                _cancellationTokenSource.Cancel();
                await Awaitable.NextFrameAsync();
            }

            CancellationTokenSource lCts = _cancellationTokenSource = new CancellationTokenSource();

            // This call is not awaited: the text swap runs alongside the fill with the same
            // duration and token, and the method completes when the fill does.
            _ = TextMeshProAsync.SwapTexts(_text, pText, _duration, cancelAtion: CancelAction.Complete, _cancellationTokenSource.Token);
            await ImgAsync.FillUpdateAsync(_fillImg, pFillValue, _duration, cancelAtion: CancelAction.Complete, _cancellationTokenSource.Token);

            if (_cancellationTokenSource == lCts)
                _cancellationTokenSource = null;
        }

        public string[] GetNumberSuite(int pTarget)
        {
            // int.Parse throws FormatException unless the text is a plain integer, so the text
            // must always hold a number.
            int current = int.Parse(_text.text);
            if (current == pTarget)
                return new string[] { };

            // Counting from 5 to 8 gives 6, 7, 8, and from 8 to 5 gives 7, 6, 5. Equal values give
            // an empty array.
            int step = pTarget > current ? 1 : -1;
            int count = Mathf.Abs(pTarget - current);

            string[] result = new string[count];

            int value = current + step;
            for (int i = 0; i < count; i++)
            {
                result[i] = value.ToString();
                value += step;
            }

            return result;
        }
    }
}
