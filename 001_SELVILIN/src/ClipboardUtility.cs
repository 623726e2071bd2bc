/*
 * Sits on a TMP input field and caches the field and its RectTransform in Start. It shows the
 * shared clipboard at the field when the field is selected and hides it again on deselect.
 */
using SELVILIN.UI;
using TMPro;
using UnityEngine;

public class ClipboardUtility : MonoBehaviour
{
    protected RectTransform _rectTransform;
    protected TMP_InputField _inputField;

    private void Start()
    {
        _rectTransform = GetComponent<RectTransform>();
        _inputField = GetComponent<TMP_InputField>();
    }
    public void OnSelect()
    {
        SELVILIN.UI.Clipboard.Instance.ActiveClipboard(_rectTransform, _inputField);
    }

    public void OnDeselect()
    {
        SELVILIN.UI.Clipboard.Instance.HideClipboard();
    }
}
