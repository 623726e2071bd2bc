/*
 * Shows one notification: sets the optional sprite and the localized text, plays a sound, fades
 * the canvas group, waits for the read time, fades it again and hides the object.
 */
using System.Threading.Tasks;
using SELVILIN.Async;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UINotification : MonoBehaviour
{
    [Space(10), Header("GameObject ref")]
    [SerializeField] private Image _image;
    [SerializeField] private TextMeshProUGUI _text;

    [SerializeField] private CanvasGroup _canvasGroup;

    [Space(10), Header("vars ref")]
    [SerializeField] private float _fadeDuration = .75f;
    [SerializeField] private int _fadeIteration = 15;
    [SerializeField] private float _readTime = 2f;

    public async Task Show(INotification pNotification)
    {
        // Hides the image object when there is no sprite, so the layout does not reserve space for
        // it.
        if(pNotification.Sprite != null)
        {
            _image.gameObject.SetActive(true);
            _image.sprite = pNotification.Sprite;
        }
        else
        {
            _image.gameObject.SetActive(false);
        }

        _text.SetText(pNotification.LocalizedNotification);

        gameObject.SetActive(true);

        AudioManager.Instance.PlayNotification();
        // Rebuilding the layout right away sizes the panel to the new text before any fade starts.
        LayoutRebuilder.ForceRebuildLayoutImmediate(transform as RectTransform);

        // Each fade lasts _fadeDuration seconds in _fadeIteration steps, and the awaits run in
        // sequence, so the whole task takes about two fades plus _readTime.
        await CanvasGroupAsync.FadeOutAsync(_canvasGroup, _fadeDuration, _fadeIteration);

        await AsyncUtility.WaitForSeconds(_readTime);

        await CanvasGroupAsync.FadeInAsync(_canvasGroup, _fadeDuration, _fadeIteration);

        gameObject.SetActive(false);
    }
}
