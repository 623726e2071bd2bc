/*
 * Shows one test modifier as a signed, coloured value next to a localized reason.
 */
using System;
using SELVILIN.Localization;
using TMPro;
using UnityEngine;

namespace SELVILIN.RPG
{
	public class RPGModifierDisplay : MonoBehaviour
	{
		#region Fields

		[Header("GameObject ref")]
		[SerializeField] TextMeshProUGUI _valueTxt;
		[SerializeField] TextMeshProUGUI _ReasonTxt;

		[SerializeField] Color _negativeColor = Color.red;
		[SerializeField] Color _positiveColor = Color.green;

		#endregion

		#region Public methods

		public void SetModifier(BaseTest.TestModifier pModifier)
		{
			// Zero counts as positive and shows as +0 in the positive colour. Negative values
			// already carry their minus sign.
			if (pModifier.Value < 0)
			{
				_valueTxt.color = _negativeColor;

				_valueTxt.SetText(pModifier.Value.ToString());
			}
			else
			{
				_valueTxt.color = _positiveColor;
				
				_valueTxt.SetText($"+{pModifier.Value}");
			}

			// A key containing an underscore is split, and its first two parts are passed as
			// separate arguments. In a key with three parts, the third is ignored.
			if (pModifier.KeyName.Contains('_'))
			{
				string[] splittedNames = pModifier.KeyName.Split('_');
				_ReasonTxt.SetText(LocalizationManager.Instance.RPG(splittedNames[0], splittedNames[1]));
			}
			else
				_ReasonTxt.SetText(LocalizationManager.Instance.RPG(pModifier.KeyName));
		}

		#endregion
	}
}
