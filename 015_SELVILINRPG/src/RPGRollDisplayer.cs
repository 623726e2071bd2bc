using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;
using UnityEngine.UI;
using SELVILIN;
using SELVILIN.Extensions;
using SELVILIN.Async;


namespace SELVILIN.RPG
{
    /// <summary>
    /// class that manage the display result when we perform a RPG test.
    /// </summary>
    public class RPGRollDisplayer : MonoBehaviour
    {
        [Header("GameObject ref")]
        [SerializeField] private Image _reRoolBarImage = null;
        [SerializeField] private LocalizeStringEvent _rerollStringEvent = null;
        [SerializeField] private GameObject _rerollParentGo = null;
        [SerializeField] private Button _continueBtn = null;
        [SerializeField] private Button _reRollBtn = null;
        [SerializeField] private GameObject _rpgRollPrefab = null;

        [Header("parameters")]
        [SerializeField] protected RPGData _rpgData = null;
        [SerializeField] Vector3 _startRollPosition = new Vector3(0f, 0f, 0f);
        [SerializeField] Vector3 _endRollPosition = new Vector3(10f, 10f, 0f);
        [SerializeField] Vector3 _EndRollOffset = new Vector3(5f, 0f, 0f);
        [SerializeField] private float _reRollWaitTime = 2f;
        [SerializeField] private float _resultDisplayTime = 2f;

        private CancellationTokenSource _cts = null;
        private List<RPGRollFrame> _rPGRolls = new List<RPGRollFrame>();
        private bool _reroll;
        private byte _nbTry;


        /// <summary>
        /// active the reroll bar UI element. game can't proceed when this element is active.
        /// </summary>
        /// <returns></returns>
        async private Task DisplayRerollBar()
        {
            // A fresh source is made for each bar, so the Continue and Reroll buttons only cancel
            // the wait that is currently showing.
            _cts = new CancellationTokenSource(); 

            _reRoolBarImage.fillAmount = 1f;
            // Returns when the bar empties or a button cancels the token; with
            // CancelAction.LastStep the fill is expected to jump to its end value on cancel.
            await ImgAsync.FillUpdateAsync(_reRoolBarImage, 0f, _reRollWaitTime, CancelAction.LastStep, _cts.Token);
        }


        /// <summary>
        /// task when we click on continue btn
        /// </summary>
        /// <returns></returns>
        async private Task EndRoll()
        {
            // Same teardown as the two endings of DisplayTest: hide the reroll UI, keep the result
            // on screen for _resultDisplayTime, then destroy every frame and reset the try count.
            _rerollParentGo.SetActive(false);

            await AsyncUtility.WaitForSecondsRealtime(_resultDisplayTime);

            for (int x = 0; x < _rPGRolls.Count; x++)
                Destroy(_rPGRolls[x].gameObject);

            _rPGRolls.Clear();

            _nbTry = 0;
            gameObject.SetActive(false);
        }


        /// <summary>
        /// perform the whole roll sequence
        /// </summary>
        /// <typeparam name="A"></typeparam>
        /// <typeparam name="S"></typeparam>
        /// <typeparam name="R"></typeparam>
        /// <param name="pProfile"></param>
        /// <param name="pTest"></param>
        /// <returns></returns>
        async public Task DisplayTest<A, S, R>(BaseCharacterProfile<A, S, R> pProfile, BaseTest pTest)
            where A : BaseAttribute
            where S : BaseSkill
            where R : BaseSecondaryAttribute<A>
        {
            gameObject.SetActive(true);
            // Elements Initialisation
            RPGRollFrame lRoll = (Instantiate(_rpgRollPrefab, transform) as GameObject).GetComponent<RPGRollFrame>();
            lRoll.Init(pProfile, pTest, _rpgData);
            
            // Each try lands one frame width plus the offset further right, e.g. width 100, offset
            // 5, second reroll: x = start.x + 105 * 2 = start.x + 210.
            Vector3 lDestVector = _startRollPosition;

            if (_nbTry > 0)
                lDestVector.x += (lRoll.GetComponent<RectTransform>().rect.width + _EndRollOffset.x) * _nbTry;

            // Frames start at _endRollPosition and slide to lDestVector during DisplayTestResult.
            lRoll.transform.localPosition = _endRollPosition;
            _rPGRolls.Add(lRoll);

            // The frame must finish its animation before pTest.Result is read below.
            await lRoll.DisplayTestResult(_nbTry, pTest, lDestVector);

            // Roll has ended

            // should we reroll.
            if ((pTest.Result == BaseTest.TestResult.Fail ||
                pTest.Result == BaseTest.TestResult.CriticalFail) &&
                !pTest.HasRetry && _nbTry < 2 && pProfile.ReRollNumber > 0)
            {
                _rerollParentGo.SetActive(true);
                // Blocks until the bar runs out or a button cancels it; _reroll is true only if
                // the Reroll button was pressed.
                await DisplayRerollBar();
                if (!_reroll)
                {
                    // no reroll so roll stop here
                    _rerollParentGo.SetActive(false);
                    // Tells the test no retry will be taken for it.
                    pTest.NoRetry();
                    await AsyncUtility.WaitForSecondsRealtime(_resultDisplayTime);

                    // remove all roll on screen
                    for (int x = 0; x < _rPGRolls.Count; x++)
                        Destroy(_rPGRolls[x].gameObject);
                    _rPGRolls.Clear();

                    _nbTry = 0;
                    gameObject.SetActive(false);
                }
                else
                {
                    // Raise the count before recursing so the next frame is placed further right
                    // and the limit of two rerolls holds.
                    _nbTry++;
                    _rerollParentGo.SetActive(false);
                    // Cleared before the nested roll so its own bar does not start already set.
                    _reroll = false;
                    pProfile.ReRoll(pTest);
                    // The recursive call does its own final wait and cleanup.
                    await DisplayTest(pProfile, pTest);
                }
            }
            else
            {
                // do not reroll so roll stop here
                _rerollParentGo.SetActive(false);
                await AsyncUtility.WaitForSecondsRealtime(_resultDisplayTime);

                // remove all roll on screen
                for (int x = 0; x < _rPGRolls.Count; x++)
                    Destroy(_rPGRolls[x].gameObject);
                _rPGRolls.Clear();

                _nbTry = 0;
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// call when we click on Continue btn
        /// </summary>
        public void OnContinueBtnClick()
        {            
            // Stops the reroll bar early; _reroll stays false, so the roll ends without a retry.
            _cts.Cancel();
        }

        /// <summary>
        /// call when we click on reroll btn
        /// </summary>
        public void OnRerollBtnClick()
        {
            // Set before cancelling so DisplayTest sees the choice once the bar's await returns.
            _reroll = true;
            _cts.Cancel();
        }
    }
}
