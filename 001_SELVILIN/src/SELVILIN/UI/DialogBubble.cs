/*
 * Shows text in a bubble whose sprite marks speech or thought; SetText sets the text, picks a
 * horizontal fit from its length and rebuilds the layout immediately so the bubble fits the new
 * text.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace SELVILIN.UI
{
    public class DialogBubble : MonoBehaviour
    {
        [Space(10)]
        [Header("GameObject ref")]
        [SerializeField]
        TextMeshProUGUI _text;
        [SerializeField]
        Image _image;
        [SerializeField]
        private ContentSizeFitter _contentSizeFitter;
        [SerializeField]
        Sprite _talkSprite;
        [SerializeField]
        Sprite _thinkSprite;

        public string Text
        {
            get { return _text.text; }
        }

        public void SetText(string pText, bool pTalk = true)
        {
            _text.SetText(pText);
            // Strict threshold: a 26-character text gets PreferredSize, while a 25-character one
            // keeps MinSize.
            _contentSizeFitter.horizontalFit = pText.Length > 25 ? ContentSizeFitter.FitMode.PreferredSize : ContentSizeFitter.FitMode.MinSize;
            
            LayoutRebuilder.ForceRebuildLayoutImmediate(_contentSizeFitter.GetComponent<RectTransform>());
            _image.sprite = pTalk ? _talkSprite : _thinkSprite;
        }
    }
}
