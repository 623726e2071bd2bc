/*
 * Checks an input field's text as an email address by letting MailAddress parse it. A separate
 * method centers the text with wide side margins when it fits.
 */
using UnityEngine;
using System.Net.Mail;
using TMPro;

namespace SELVILIN.UI
{
    public class EmailInputFieldValidator : IconedInputFieldValidator
	{
		public override void CheckValidity()
        {
            IsValid = IsValidMail(_inputText.text);
        }

        public void CheckTruncate()
        {
            // When the text is truncated, nothing changes, so earlier alignment and margins stay
            // as they were.
            if (_text.isTextTruncated == false)
            {
                _text.alignment = TextAlignmentOptions.Center;
                _text.margin = new Vector4(150.0f, 0, 150.0f, 0);
            }
        }

        private bool IsValidMail(string emailaddress)
        {
            // Empty text fails without setting an error key, so whatever key is already stored
            // stays.
            if (emailaddress == "")
            {
                return false;
            }
            try
            {
                MailAddress m = new MailAddress(emailaddress);

                return true;
            }
            catch (System.FormatException)
            {
                _errorKey = "EmailWrongFormat";
                return false;
            }
        }
    }
}
