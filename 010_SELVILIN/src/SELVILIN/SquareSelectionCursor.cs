using UnityEngine;
using UnityEngine.UI;

namespace SELVILIN
{
    /// <summary>
    /// The frame over the selected inventory cell: one colour while browsing, another while an item is
    /// being moved.
    /// </summary>
    public class SquareSelectionCursor : MonoBehaviour
    {
        [SerializeField]
        private Image _image;
        [SerializeField]
        private Color _normalColor  = Color.white;
        [SerializeField]
        private Color _canMoveColor = Color.green;

        public void SetNormalColor()
        {
            _image.color = _normalColor;
        }

        public void SetCanMoveColor()
        {
            _image.color = _canMoveColor;
        }

        /// <summary>
        /// Frames pTarget and follows it as its child; null hides the cursor.
        /// </summary>
        public void Select(RectTransform pTarget)
        {
            gameObject.SetActive(pTarget != null);
            if (pTarget == null)
            {
                return;
            }
            RectTransform lRect = (RectTransform)transform;
            lRect.SetParent(pTarget, false);
            lRect.anchoredPosition = Vector2.zero;
            lRect.sizeDelta        = pTarget.rect.size;
        }
    }
}
