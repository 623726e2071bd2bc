/*
 * Accepts text whose length is within _minLenght to _maxLenght inclusive (1 to 50 by default).
 * Otherwise it stores TextTooShort or TextTooLong.
 */
using UnityEngine;
using SELVILIN.Extensions;

namespace SELVILIN.UI
{
    public class TextInputFieldValidator : IconedInputFieldValidator
    {
        [Space(10)]
        [Header("Text Input Field Validator")]
        [SerializeField]
        private int _minLenght = 1;
        [SerializeField]
        private int _maxLenght = 50;

        public override void CheckValidity()
        {
            IsValid = IsValidText(_inputText.text);
        }

        private bool IsValidText(string input)
        {
            // With the defaults, empty text fails as too short, and 51 characters fail as too
            // long.
            if (input.Length < _minLenght)
            {
                _errorKey = "TextTooShort";
            }
            else if (input.Length > _maxLenght)
            {
                _errorKey = "TextTooLong";
            }
            else
            {
                return true;
            }

            return false;
        }
    }
}
