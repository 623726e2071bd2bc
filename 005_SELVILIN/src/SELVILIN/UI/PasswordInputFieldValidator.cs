/*
 * Accepts a password whose length is within _minLenght to _maxLenght inclusive (1 to 50 by
 * default). Otherwise it stores PasswordTooShort or PasswordTooLong.
 */
using UnityEngine;
using SELVILIN.Extensions;

namespace SELVILIN.UI
{
    public class PasswordInputFieldValidator : IconedInputFieldValidator
    {
        [Space(10)]
        [Header("Password Input Field Validator")]
        [SerializeField]
        private int _minLenght = 1;
        [SerializeField]
        private int _maxLenght = 50;

        public override void CheckValidity()
        {
            IsValid = IsValidPassword(_inputText.text);
        }

        private bool IsValidPassword(string login)
        {
            // With the defaults, an empty field fails as too short, 50 characters pass, and 51
            // fail as too long.
            if (login.Length < _minLenght)
            {
                _errorKey = "PasswordTooShort";
            }
            else if (login.Length > _maxLenght)
            {
                _errorKey = "PasswordTooLong";
            }
            else
            {
                return true;
            }

            return false;
        }
    }
}
