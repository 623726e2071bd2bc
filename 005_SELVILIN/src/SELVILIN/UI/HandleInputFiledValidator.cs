/*
 * Checks a handle. Text that IsUpperCase reports on fails first with UpperCase; otherwise, text
 * shorter than _minLenght fails with TextTooShort.
 */
using SELVILIN.Extensions;
using UnityEngine;

namespace SELVILIN.UI
{
    public class HandleInputFiledValidator : IconedInputFieldValidator
    {
        [Space(10)]
        [Header("Text Input Field Validator")]
        [SerializeField]
        private int _minLenght = 3;

        public override void CheckValidity()
        {
            IsValid = IsValidText(_inputText.text);
        }

        private bool IsValidText(string input)
        {
            // The check order matters. With the default minimum of 3, "ab" gets TextTooShort
            // unless IsUpperCase flags it first.
            if (input.IsUpperCase())
            {
                _errorKey = "UpperCase";
            }
            else if (input.Length < _minLenght)
            {
                _errorKey = "TextTooShort";
            }
            else
            {
                return true;
            }

            return false;
        }
    }
}
