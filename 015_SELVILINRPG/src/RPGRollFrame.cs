using System.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Components;
using UnityEngine.UI;
using SELVILIN.Extensions;
using SELVILIN.Async;

namespace SELVILIN.RPG
{
    /// <summary>
    /// Class that manage the display of a Test result.
    /// </summary>
    public class RPGRollFrame : RPGFrame
    {
        [Header("GameObject ref")]
        [SerializeField] private Image _unitImage = null;
        [SerializeField] private Image _dozenImage = null;
        [SerializeField] private LocalizeStringEvent _titleText = null;
        [SerializeField] private LocalizeStringEvent _targetValueText = null;
        [SerializeField] private AnimationCurve _translateCurve = null;

        // Sprites
        [Header("Sprites")]
        [SerializeField] private Sprite[] _unitDiceSprites = null;
        [SerializeField] private Sprite[] _dozenDiceSprites = null;


        [Header("parameters")]
        [SerializeField] private int _rollSpriteChangePerSeconds = 10;
        [SerializeField] private float _rollDuration = 2f;
        [SerializeField] private float _translateDuration = 2f;


        /// <summary>
        /// task for displaying roll sprite animation, until the test result is know.
        /// </summary>
        /// <returns></returns>
        async private Task DiceRoolAnimation()
        {
            // Time per sprite swap, e.g. 2 s over 10 changes gives 0.2 s per frame.
            float lTime = _rollDuration / _rollSpriteChangePerSeconds;
            for (int i = 0; i < _rollSpriteChangePerSeconds; i++)
            {
                _dozenImage.sprite = _dozenDiceSprites.Random();
                _unitImage.sprite = _unitDiceSprites.Random();
                await AsyncUtility.WaitForSecondsRealtime(lTime);
            }
        }


        /// <summary>
        /// set the sprite for this dice roll when the test result is known.
        /// </summary>
        /// <param name="pResultValue"></param>
        private void SetDiceResultSprite(string pResultValue)
        {
            // A two-character roll gives tens and units digits; one character shows tens die 0.
            // Each digit indexes its sprite array, so both arrays need entries 0 to 9.
            if (pResultValue.Length > 1)
            {
                _dozenImage.sprite = _dozenDiceSprites[int.Parse(pResultValue[0].ToString())];
                _unitImage.sprite = _unitDiceSprites[int.Parse(pResultValue[1].ToString())];

            }
            else
            {
                _dozenImage.sprite = _dozenDiceSprites[0];
                _unitImage.sprite = _unitDiceSprites[int.Parse(pResultValue[0].ToString())];

            }
        }


        private void PlayResultValueAudio(BaseTest pTest)
        {
            if (pTest.Result == BaseTest.TestResult.CriticalSuccess)
            {
                AudioManager.Instance.PlayDiceCriticalSuccess();
            }
            else if (pTest.Result == BaseTest.TestResult.CriticalFail)
            {
                AudioManager.Instance.PlayDiceCriticalFail();
            }
            else
            {
                if (pTest.Success)
                    AudioManager.Instance.PlayDiceSuccess();
                else
                    AudioManager.Instance.PlayDiceFail();
            }
        }


        /// <summary>
        /// get the color of the value text due to the test result
        /// </summary>
        /// <param name="pTest"></param>
        /// <returns></returns>
        protected override Color GetColor(BaseTest pTest)
        {
            return _rpgData.GetResultColor(pTest.Result);
        }


        /// <summary>
        /// Sets the colours and the icon and name of the tested stat.
        /// </summary>
        public void Init<A, S, R>(BaseCharacterProfile<A, S, R> pProfile, BaseTest pTest, RPGData pRpgData)
            where A : BaseAttribute
            where S : BaseSkill
            where R : BaseSecondaryAttribute<A>
        {
            _rpgData = pRpgData;
            Init(pTest);
        }


        protected override void SetTestTargetValue(int pValue)
        {
            _targetValueText.StringReference.Arguments = new object[] { pValue };
            _targetValueText.RefreshString();
        }


        /// <summary>
        /// set the value of text due to the result entry and text color.
        /// </summary>
        /// <param name="pTest"></param>
        protected override void SetTextWithBackgroundEntry(BaseTest pTest)
        {
            _textWithBackground.SetEntry(pTest.Result.ToString());
        }


        /// <summary>
        /// roll the dice and display test result 
        /// </summary>
        /// <param name="pTest"></param>
        public async Task DisplayTestResult(int pTryNumber, BaseTest pTest, Vector3 pDest)
        {
            // Waits one frame so layout is settled before the animation starts.
            await AsyncUtility.WaitForEndOfFrame;

            Task lDiceRool = DiceRoolAnimation();

            await lDiceRool;

            await AsyncUtility.WaitForEndOfFrame;

            AudioManager.Instance.PlayMetalHit();

            // Final dice faces come from pTest.Roll once the shuffling is over.
            SetDiceResultSprite(pTest.Roll);
            PlayResultValueAudio(pTest);
            DisplayTest(pTest);
            // CancelAction.None with no token, so the slide always runs to its end.
            Task lTrans = RectTransformAsync.TranslateAsync(GetComponent<RectTransform>(), pDest, _translateDuration, _translateCurve, CancelAction.None);

            await lTrans;
        }
    }
}
