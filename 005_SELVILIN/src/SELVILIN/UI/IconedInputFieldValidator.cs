/*
 * Adds an icon to the base validator and implements its three color states. Each state paints the
 * icon, the typed text, the background image and the placeholder in one color, so they always
 * match.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELVILIN.UI
{
    public abstract class IconedInputFieldValidator : InputFieldValidator
    {
        [Space(10)]
        [Header("Iconed Input Field Validator")]
        [SerializeField]
        private Image _icon;

        /// <summary>
        /// The placeholder is recolored too, so an empty field still shows the current state.
        /// </summary>
        protected override void SetSelectedColor()
        {
            _icon.color = _selectedColor;
            _inputText.textComponent.color = _selectedColor;
            _inputImage.color = _selectedColor;
            _inputText.placeholder.color = _selectedColor;
        }

        protected override void SetUnselectedColor()
        {
            _icon.color = _unselectedColor;
            _inputText.textComponent.color = _unselectedColor;
            _inputImage.color = _unselectedColor;
            _inputText.placeholder.color = _unselectedColor;
        }

        protected override void SetInvalidColor()
        {
            _icon.color = _invalidColor;
            _inputText.textComponent.color = _invalidColor;
            _inputImage.color = _invalidColor;
            _inputText.placeholder.color = _invalidColor;
        }
    }
}
