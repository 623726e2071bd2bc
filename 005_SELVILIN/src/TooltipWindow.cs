/*
 * Shows a delayed tooltip above a UI element. Open fills the title, localized content and icon
 * while the window is hidden. It then waits _timer seconds unless told to show immediately, and
 * finally activates and positions the window. Cancel stops a pending wait and can hide the window.
 */
using System.Threading;
using SELVILIN.Async;
using SELVILIN.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Components;
using UnityEngine.UI;

public class TooltipWindow : MonoBehaviour
{
    #region Variables SerializedField
    [SerializeField] private Image _titleIcon;
    [SerializeField] private TMP_Text _title;
    [SerializeField] protected string _tooltipSuffix = "_Tltp";
    [SerializeField] private LocalizeStringEvent _contentLocalizeStringEvent;
    [SerializeField] private float _timer = 1f;
    [SerializeField] private float _yOffset = 30f;
    [SerializeField] private Vector2 _screenOffset = new(5f, 5f);
    #endregion Variables SerializedField

    private CancellationTokenSource _cancellationToken;
    private RectTransform _rectTransform;

    #region Methods
    private void Open(bool pOpen)
    {
        gameObject.SetActive(pOpen);
    }

    private void AdjustPosition(RectTransform pRectTransform)
    {
        if (_rectTransform == null)
        {
            _rectTransform = GetComponent<RectTransform>();
        }
        // Anchors the window _yOffset units above the target's pivot before the screen-offset
        // adjustment.
        Vector2 position = new Vector2(pRectTransform.position.x, pRectTransform.position.y + _yOffset);
        RectTransformExtensions.AdjustScreenPosition(_rectTransform, (Vector3)position, _screenOffset);
    }
    #endregion Methods
    #region External Methods
    public async void Open(string pTitle, string pContentKey, Sprite pIcon, RectTransform pRectTransform, bool pImmediate = false)
    {
        gameObject.SetActive(false);
        _title.SetText(pTitle.UpperFirstLetter());
        // The content entry key gets the suffix, so key "Sword" with the default looks up
        // "Sword_Tltp".
        _contentLocalizeStringEvent.SetEntry(pContentKey + _tooltipSuffix);
        _titleIcon.sprite = pIcon;
        // A null icon hides the image rather than showing an empty one.
        _titleIcon.enabled = pIcon != null;
        if (!pImmediate)
        {
            _cancellationToken = new();
            await AsyncUtility.WaitForSecondsOrCancel(_timer, _cancellationToken.Token);
            // A Cancel during the wait ends here, so the window stays hidden.
            if (_cancellationToken.IsCancellationRequested)
            {
                return;
            }
        }
        Open(true);
        AdjustPosition(pRectTransform);
    }

    public void Cancel(bool close = true)
    {
        _cancellationToken?.Cancel();
        if (close) Open(false);
    }
    #endregion External Methods
}
