/*
 * Base class for input fields that check their own text. Subclasses implement CheckValidity, which
 * sets IsValid and possibly an error key, and the three color methods. Select, deselect and
 * disable handlers switch colors based on the last stored result. IsValid raises _OnValidChange
 * only when the value flips, and it clears the error key when the value becomes true.
 */
using SELVILIN.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SELVILIN.UI
{
    public abstract class InputFieldValidator : MonoBehaviour
    {
        [Space(10)]
        [Header("Input Field Validator")]
        [SerializeField]
        protected Image _inputImage;
        [SerializeField]
        protected TMP_InputField _inputText;
        [SerializeField]
        protected TMP_Text _text;
        [SerializeField]
        protected Color _invalidColor;
        [SerializeField]
        protected Color _selectedColor;
        [SerializeField]
        protected Color _unselectedColor;

        [SerializeField]
        private UnityEventBool _OnValidChange;
        [Space(10)]
        [SerializeField]
        private TMP_InputField.TextSelectionEvent _textSelectionEvent;

        /// <summary>
        /// Keeps the key from the last failing check until a later check sets IsValid to true.
        /// </summary>
        protected string _errorKey = "";

        /// <summary>
        /// Starts false. A first check that passes fires _OnValidChange(true), while a first check
        /// that fails fires nothing.
        /// </summary>
        protected bool _isValid;

        protected abstract void SetInvalidColor();

        protected abstract void SetSelectedColor();

        protected abstract void SetUnselectedColor();

        public abstract void CheckValidity();

        public virtual bool IsValid
        {
            get { return _isValid; }
            protected set
            {
                if (value != _isValid)
                {
                    _isValid = value;
                    if (value)
                    {
                        _errorKey = "";
                    }
                    _OnValidChange.Invoke(value);
                }
            }
        }

        public string ErrorKey => _errorKey; 

        public string Text => _inputText.text;

        /// <summary>
        /// Resets to the unselected colors even when the field is invalid.
        /// </summary>
        private void OnDisable()
        {
            SetUnselectedColor();
        }

        public void OnSelect()
        {  
            SetSelectedColor();
        }

        /// <summary>
        /// Uses the stored result without re-running CheckValidity. CheckValidity must run first
        /// for the color to reflect the current text.
        /// </summary>
        public void OnDeselect()
        {
            if (_isValid)
            {
                SetUnselectedColor();
            }
            else
            {
                SetInvalidColor();
            }
        }
    }
}
