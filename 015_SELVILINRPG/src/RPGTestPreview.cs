/*
 * Shows a hover preview of an RPG test. DisplayTest fills the frame, places the panel near the
 * triggering element and, when there are modifiers, animates a second card out. SetModifier splits
 * the modifiers into bonus and malus lists, sums each and fills two containers through
 * InstantiateModifiers, which reuses existing child objects. Reset cancels the animation, hides
 * the modifier rows, restores the second card and clears the trigger so the next DisplayTest
 * redraws. OnPointerExit calls Reset unless the pointer is still over the trigger's RectTransform.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using SELVILIN.Async;
using SELVILIN.Extensions;

namespace SELVILIN.RPG
{
    public class RPGTestPreview : MonoBehaviour, IPointerExitHandler
    {
        /// <summary>
        /// Settings for the second card animation. Position is an offset added to the card's
        /// current local position, not an absolute point.
        /// </summary>
        [Serializable]
        public struct PositionAndScaleTranslation
        {
            public Vector3 Position;
            public Vector3 Scale;
            public float Duration;
        }

        [Header("GameObject ref")]
        [SerializeField] private RPGTestPreviewFrame _rpgFrame = null;
        [SerializeField] private GameObject _modifierPrefab = null;
        [SerializeField] private RectTransform _secondCardTransform = null;
        [SerializeField] private RectTransform _bonusModifierParent = null;
        [SerializeField] private RectTransform _malusModifierParent = null;

        [Header("Vars ref")]
        [SerializeField] private PositionAndScaleTranslation _secondCardPositionAndScale = default;
        /// <summary>
        /// Local position that Reset puts the second card back to, undoing the offset applied in
        /// DisplayTest.
        /// </summary>
        [SerializeField] private Vector3 _secondCardDefaultPosition;

        /// <summary>
        /// Element that opened the preview. DisplayTest skips redrawing when called again with the
        /// same one, and Reset sets it back to null.
        /// </summary>
        private Transform _triggerTrans = null;
        /// <summary>
        /// Set just before the second card animation starts and set back to null once it finishes.
        /// </summary>
        private CancellationTokenSource _cts = null;


        /// <summary>
        /// instantiate and display test modifiers
        /// </summary>
        /// <param name="pModifiers"></param>
        /// <param name="pParent"></param>
        private void InstantiateModifiers(List<BaseTest.TestModifier> pModifiers, Transform pParent)
        {
            // cache instance check - instantiate if needed
            int lNumberOfAdditionalInstance = pModifiers.Count - pParent.childCount;
            // Only the shortfall is created: with 3 modifiers and 1 existing child, 2 prefabs are
            // added. When there are more children than modifiers the count is negative and none
            // are added.
            for (int i = 0; i < lNumberOfAdditionalInstance; i++)
                Instantiate(_modifierPrefab, pParent);

            // display modifiers
            for (int i = 0; i < pModifiers.Count; i++)
            {
                // Children are matched to modifiers by index, so child i shows modifier i.
                Transform lTrans = pParent.GetChild(i);
                RPGModifierDisplay lRpgtestMod = lTrans.GetComponent<RPGModifierDisplay>();
                lRpgtestMod.SetModifier(pModifiers[i]);
                lTrans.gameObject.SetActive(true);
            }
        }



        /// <summary>
        /// set the correct modifiers for these Stat test
        /// </summary>
        /// <param name="pTest"></param>
        private int SetModifier(BaseTest pTest)
        {
            List<BaseTest.TestModifier> lModifiers = new List<BaseTest.TestModifier>();

            // Modifiers may be null. Copying them into a new list keeps the RemoveAll below from
            // changing pTest.Modifiers.
            if (pTest.Modifiers != null)
                lModifiers.AddRange(pTest.Modifiers);

            // Zero-value modifiers are dropped so they appear in neither column.
            lModifiers.RemoveAll(x => x.Value == 0);

            //add the difficulty modifier if we don't have a Normal diff - we represent the difficulty by a modifier
            if (pTest.Diff != BaseTest.Difficulty.Normal)
                lModifiers.Add(new BaseTest.TestModifier("ModifierDifficulty", pTest.DifficultyValue));

            // With nothing to show, both totals display 0. The return value of 0 tells DisplayTest
            // not to animate the second card.
            if (lModifiers.Count == 0)
            {
                _rpgFrame.SetModifiers(0, 0);
                return 0;
            }

            // computed the total bonus and malus.
            List<BaseTest.TestModifier> lMalusMods = new List<BaseTest.TestModifier>();
            short lMalus = 0;

            short lBonus = 0;
            List<BaseTest.TestModifier> lBonusMods = new List<BaseTest.TestModifier>();
            for (int i = 0; i < lModifiers.Count; i++)
            {
                // Non-negative values count as bonus and negative ones as malus. For example, +2,
                // -3 and +1 give lBonus 3 and lMalus -3, so the malus total stays negative.
                if (lModifiers[i].Value >= 0)
                {
                    lBonus += (short)lModifiers[i].Value;
                    lBonusMods.Add(lModifiers[i]);
                }
                else
                {
                    lMalus += (short)lModifiers[i].Value;
                    lMalusMods.Add(lModifiers[i]);
                }
            }

            _rpgFrame.SetModifiers(lBonus, lMalus);
            InstantiateModifiers(lMalusMods, _malusModifierParent);
            InstantiateModifiers(lBonusMods, _bonusModifierParent);

            // The count includes the difficulty entry when one was added.
            return lModifiers.Count;
        }

        /// <summary>
        /// when we click on Test on Menu, display item that will be used on the RPG test.
        /// </summary>
        /// <param name="pTest"></param>
        public async void DisplayTest(BaseTest pTest, Transform pTriggerTrans)
        {
            // Activation happens before the same-trigger check, so a repeat call shows the panel
            // again without redrawing it.
            gameObject.SetActive(true);

            if (_triggerTrans == pTriggerTrans)
                return;

            _triggerTrans = pTriggerTrans;

            _rpgFrame.Init(pTest);
            _rpgFrame.DisplayTest(pTest);

            // displayed on front of everything.
            GetComponent<RectTransform>().AdjustScreenPosition(_triggerTrans.position, new Vector2(5f, 5f));

            // The second card only slides out when SetModifier found at least one modifier.
            if (SetModifier(pTest) > 0)
            {
                _cts = new CancellationTokenSource();

                AudioManager.Instance.PlayScrollingPaperShort();

                // Scales the card from one to the configured scale while moving it by the
                // configured offset. Reset undoes both.
                Task t = TransformAsync.ScaleAndTranslateLocalAsync(_secondCardTransform, Vector3.one,
                                                                        _secondCardPositionAndScale.Scale, 
                                                                        _secondCardTransform.localPosition + _secondCardPositionAndScale.Position,
                                                                        _secondCardPositionAndScale.Duration, _cts.Token, CancelAction.None);
                await Task.WhenAll(t);
                // Once the animation has ended, a later Reset has nothing to cancel.
                _cts = null;
            }
        }


        /// <summary>
        /// reset this display.
        /// </summary>
        public void Reset()
        {
            // Null-conditional because _cts is only set while the animation runs.
            _cts?.Cancel();
            for (int i = 0; i < _bonusModifierParent.childCount; i++)
                _bonusModifierParent.GetChild(i).gameObject.SetActive(false);

            for (int i = 0; i < _malusModifierParent.childCount; i++)
                _malusModifierParent.GetChild(i).gameObject.SetActive(false);

            _secondCardTransform.localPosition = _secondCardDefaultPosition;
            _secondCardTransform.localScale = Vector3.one;

            gameObject.SetActive(false);
            // Clearing the trigger makes the next DisplayTest redraw fully, even for the same
            // element.
            _triggerTrans = null;
        }

        /// <summary>
        /// when the pointer exit the menu ui element, disable this gameobject
        /// </summary>
        /// <param name="pEventData"></param>
        public void OnPointerExit(PointerEventData pEventData)
        {
            RectTransform lItemTransform;
            // Leaving this panel onto the trigger element itself keeps the preview open. Any other
            // exit resets it.
            if (_triggerTrans.TryGetComponent<RectTransform>(out lItemTransform) && lItemTransform.Contains(pEventData.position))
            {
                return;
            }

            Reset();
        }
    }
}
