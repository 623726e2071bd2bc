using TMPro;
using UnityEngine;
using SELVILIN.Extensions;
using SELVILIN.Async;
using UnityEngine.Localization.Components;

namespace SELVILIN.RPG
{
    /// <summary>
    /// class that manage the display when we hover on test button on Menu view, in order to display the test information
    /// </summary>
    public class RPGTestPreviewFrame : RPGFrame
    {
        [SerializeField] private LocalizeStringEvent _bonusLocalizeString = null;
        [SerializeField] private LocalizeStringEvent _malusLocalizeString = null;

      
        /// <summary>
        /// get the color of the target display due to the test percentage success
        /// </summary>
        /// <param name="pTest"></param>
        /// <returns></returns>
        protected override Color GetColor(BaseTest pTest)
        {
            // Colour follows the success chance here, while the roll frame uses the result.
            return _rpgData.GetSuccessColor(pTest.SuccessChance);
        }


        /// <summary>
        /// set the target value Text
        /// </summary>
        /// <param name="pValue"></param>
        protected override void SetTestTargetValue(int pValue)
        {
            // The preview shows the target as a percentage, e.g. 65 gives "65%".
            _coloredTxt.SetText(string.Format("{0}%", pValue));
        }


        /// <summary>
        /// Shows the summed bonus and malus of the test's modifiers.
        /// </summary>
        public void SetModifiers(short pBonus, short pMalus)
        {
            _bonusLocalizeString.StringReference.Arguments = new object[] { pBonus };
            _bonusLocalizeString.RefreshString();
            _malusLocalizeString.StringReference.Arguments = new object[] { pMalus };
            _malusLocalizeString.RefreshString();
        }


        /// <summary>
        /// set the value of text due to the percentage success entry and text color.
        /// </summary>
        /// <param name="pTest"></param>
        protected override void SetTextWithBackgroundEntry(BaseTest pTest)
        {
            // The localisation entry key is the chance as a number string.
            _textWithBackground.SetEntry(pTest.SuccessChance.ToString());
        }
    }
}
