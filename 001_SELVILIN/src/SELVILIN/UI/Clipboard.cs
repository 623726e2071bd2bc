/*
 * Shows copy and paste buttons above the focused TMP input field and moves text between that field
 * and the system clipboard. A single static instance is set in Awake. Hiding is delayed by 0.2 s
 * of real time and can be cancelled through the shared token source, so focusing another field
 * within that window keeps the buttons. Each hide run ends by swapping in a fresh source.
 */
using SELVILIN.Async;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SELVILIN.UI
{
    public class Clipboard : MonoBehaviour
    {
        public static Clipboard Instance;
        [SerializeField] private GameObject _copyBtn;
        [SerializeField] private GameObject _pasteBtn;
        private TMP_InputField _inputField;
        private CancellationTokenSource _cancellationToken;
        private bool _isHiding;

        void Awake()
        {
            Instance = this;
            _cancellationToken = new CancellationTokenSource();
        }
        void ChangeClipboardPosition(RectTransform rectTransform)
        {
            // Centers horizontally on the field's rect and sits 75 units above its top edge, with
            // the rect values scaled by the field's local scale.
            transform.position = _inputField.transform.position + new Vector3(rectTransform.rect.center.x * _inputField.transform.localScale.x, rectTransform.rect.yMax * _inputField.transform.localScale.y + 75, 0);
        }
        public void OnCopyBtnClick()
        {
            GUIUtility.systemCopyBuffer = _inputField.text;
        }
        public void OnPasteBtnClick()
        {
            _inputField.text = GUIUtility.systemCopyBuffer;
        }
        public void ActiveClipboard(RectTransform rectTransform, TMP_InputField tMP_InputField)
        {
            // A pending hide is cancelled first so the buttons shown here aren't turned off when
            // its delay ends.
            if (_isHiding)
                CancelHideClipboard(tMP_InputField);
            // Buttons are only ever turned on here, each one only when there is something to paste
            // or copy.
            if (GUIUtility.systemCopyBuffer.Length > 0)
                _pasteBtn.SetActive(true);
            if (tMP_InputField.text.Length > 0)
                _copyBtn.SetActive(true);
            _inputField = tMP_InputField;
            ChangeClipboardPosition(rectTransform);
        }
        public async void HideClipboard()
        {
            _isHiding = true;
            await AsyncUtility.WaitForSecondsRealtimeOrCancel(.2f, _cancellationToken.Token);
            _isHiding = false;
            // A cancelled wait leaves the buttons as they are.
            if (!_cancellationToken.IsCancellationRequested)
            {
                _copyBtn.SetActive(false);
                _pasteBtn.SetActive(false);
            }
            // A new source replaces the cancelled or finished one so the next hide can be
            // cancelled again.
            _cancellationToken = new CancellationTokenSource();
        }
        public void CancelHideClipboard(TMP_InputField tMP_InputField)
        {
            _cancellationToken.Cancel();
            // Compares against the field still stored, since ActiveClipboard stores the new field
            // only after this call.
            if (_inputField != tMP_InputField)
                ChangeClipboardPosition(tMP_InputField.GetComponent<RectTransform>());
        }
        /// <summary>
        /// Forwards a touch on either button to that button's click handlers.
        /// </summary>
        public void TouchScreen(GameObject target)
        {
            if (target == _copyBtn)
                _copyBtn.GetComponent<Button>().onClick?.Invoke();
            if (target == _pasteBtn)
                _pasteBtn.GetComponent<Button>().onClick?.Invoke();
        }
    }
}
