/*
 * A UI element that shows the sprite for one input action, keyed by an enum value, with an
 * optional text label next to the image.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SELVILIN.PlayerInputs
{
    public class BaseControlSprite<T> : MonoBehaviour where T : Enum
	{
        [SerializeField]
        TextMeshProUGUI m_Text;
        [SerializeField]
        Image m_Image;

        public T InputAction;

        /// <summary>
        /// Hides the label so only the image shows; the overload below shows the label and sets its
        /// text.
        /// </summary>
        public void SetSprite(Sprite sprite)
        {
            m_Image.sprite = sprite;
            m_Text.gameObject.SetActive(false);
        }

        public void SetSprite(Sprite sprite, string text)
        {
            m_Image.sprite = sprite;
            m_Text.gameObject.SetActive(true);
            m_Text.text = text;
        }

    }
}
