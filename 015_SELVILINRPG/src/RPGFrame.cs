/*
 * Panel for a test. Init sets the test's icon and its target name with the first letter
 * capitalised. DisplayTest gives the text and its background one colour, chosen by the subclass,
 * then hands the target value and the background text entry to subclass methods.
 */
using SELVILIN.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;
using UnityEngine.UI;

namespace SELVILIN.RPG
{
	public abstract class RPGFrame : MonoBehaviour
	{
		#region Fields

		[Header("GameObject ref")]
		[SerializeField] TMP_Text _testTarget;
		[SerializeField] Image _testIconImg;

		[SerializeField] protected Image _textBackgroundImg;
		[SerializeField] protected LocalizeStringEvent _textWithBackground;
		[SerializeField] protected TextMeshProUGUI _coloredTxt;

		[Header("Vars ref")]
		[SerializeField] protected RPGData _rpgData;

		#endregion

		#region Virtual methods

		protected abstract void SetTestTargetValue(int pValue);
		protected abstract Color GetColor(BaseTest pTest);
		protected abstract void SetTextWithBackgroundEntry(BaseTest pTest);

		#endregion

		#region Public methods

		public void Init(BaseTest pTest)
		{
			_testIconImg.sprite = pTest.Icon;
			_testTarget.SetText(pTest.TargetName.UpperFirstLetter());
		}
		
		public virtual void DisplayTest(BaseTest pTest)
		{
			// The same colour goes to both the text and the background image, so the text keeps
			// its colour relation to the background.
			Color color = GetColor(pTest);
			
			_coloredTxt.color = color;
			_textBackgroundImg.color = color;

			SetTestTargetValue(pTest.TargetValue);
			
			SetTextWithBackgroundEntry(pTest);
		}
		#endregion
	}
}
