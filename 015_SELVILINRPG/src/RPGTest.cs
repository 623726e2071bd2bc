/*
 * Percentile tests. A target is built from an attribute or skill value plus a difficulty bonus and
 * any modifiers, clamped to 1–99, and compared with a d100 roll. A roll of 1 always succeeds and
 * 100 always fails. Otherwise a roll at or under the target succeeds, and the tens of the margin
 * grade the result. When a die is given the constructor rolls at once, and ReRoll can roll again
 * with the same die.
 */
using UnityEngine;
using System;

namespace SELVILIN.RPG
{
    /// <summary>
    /// The starting value of the test is the attribute's current value, not its base value.
    /// </summary>
    public class BaseAttributeTest<T> : BaseTest
        where T : BaseAttribute
    {
        public override Sprite Icon => _attribute.Icon;

        protected T _attribute;
        public override string TargetName => _attribute.LocalizedName;

        public BaseAttributeTest(T pAttribute, Difficulty pDifficulty, TestModifier[] pModifiers = null, BaseDice pDice = null)
            : base(pAttribute.ActualValue, pDifficulty, pModifiers, pDice)
        {
            _attribute = pAttribute;

            if (_targetValue > 100)
            {
                _targetValue = 100;
            }
            else if (_targetValue < 0)
            {
                _targetValue = 0;
            }
        }

        public override string ToString()
        {
            return "Attribute " + base.ToString();
        }
    }

    /// <summary>
    /// The starting value of the test is the skill's computed Value, which already includes its
    /// expertise tier.
    /// </summary>
    public class BaseSkillTest<T> : BaseTest
        where T : BaseSkill
    {
        protected T _skill;
        public override string TargetName => _skill.LocalizedName;
        public override Sprite Icon => _skill.Icon;

        public BaseSkillTest(T pSkill, Difficulty pDifficulty, TestModifier[] pModifiers = null, BaseDice pDice = null)
            : base(pSkill.Value, pDifficulty, pModifiers, pDice)
        {
            _skill = pSkill;

            if (_targetValue > 100)
            {
                _targetValue = 100;
            }
            else if (_targetValue < 0)
            {
                _targetValue = 0;
            }
        }

        public override string ToString()
        {
            return "Skill " + base.ToString();
        }
    }

    public abstract class BaseTest
    {
        /// <summary>
        /// Each modifier's value is added to the target; the key is only shown by ToString.
        /// </summary>
        public struct TestModifier
        {
            private string _keyName;
            private int _value;

            public string KeyName => _keyName;
            public int Value => _value;

            public TestModifier(string pKeyName, int pValue)
            {
                _keyName = pKeyName;
                _value = pValue;
            }
        }

        public enum Difficulty
        {
            VeryEasy, // Evaluation Succès +30
            Easy, // Evalutation Succès +20
            QuiteEasy, // Evaluation Succès +10
            Normal, // Evalutation Succès + 0
            QuiteHard, // Evaluation Succès -10
            Hard, // Evaluation Succès -20
            VeryHard, // Evaluation Succès -30
        }

        /// <summary>
        /// Ordered from worst to best. SimpleResult relies on this order, treating everything up to
        /// LowFail as a failure.
        /// </summary>
        public enum TestResult
        {
            CriticalFail,

            ExtremeFail,
            VeryFail,
            Fail,
            LowFail,

            LowSuccess,
            Success,
            VerySuccess,
            ExtremeSuccess,
            CriticalSuccess,
        }

        /// <summary>
        /// SuccessChance sorts the final target into bands of 20.
        /// </summary>
        public enum TestSuccesChance
        {
            VeryLow,

            Low,
            Normal,
            High,
            VeryHigh,
        }

        /// <summary>
        ///  Icone de la stat ou du skill à tester
        /// </summary>
        public abstract Sprite Icon { get; }

        /// <summary>
        /// The value before difficulty and modifiers, kept for display.
        /// </summary>
        private readonly int _initialTargetValue;
        /// <summary>
        /// The last d100 roll; 0 until a die has rolled.
        /// </summary>
        private int _resultValue;
        private readonly Difficulty _difficulty;
        private BaseDice _dice;

        /// <summary>
        /// Nom de la stat ou du skill à tester
        /// </summary>
        public abstract string TargetName { get; }

        /// <summary>
        /// Example with target 60: a roll of 60 succeeds and 61 fails. The checks for 1 and 100
        /// override the comparison.
        /// </summary>
        public bool Success => (_resultValue == 1 || (_resultValue != 100 && _targetValue >= _resultValue));

        /// <summary>
        /// Integer division truncates toward zero. With target 60, a roll of 45 gives 1, a roll of
        /// 67 gives 0 (-7 / 10) and a roll of 75 gives -1.
        /// </summary>
        public int Deg => (_targetValue - _resultValue) / 10;

        public int DiffValue => _targetValue - _resultValue;

        public int ResultValue => _resultValue;

        /// <summary>
        /// The faces of the two dice, tens then units: 100 reads "00".
        /// </summary>
        public string Roll => (_resultValue % 100).ToString("00");

        /// <summary>
        /// True once the retry of this test has been turned down (NoRetry).
        /// </summary>
        public bool HasRetry { get; private set; }
        public int TargetValue => _targetValue;

        protected int _targetValue;
        protected TestModifier[] _modifiers;
        public TestModifier[] Modifiers => _modifiers;

        public int InitialTargetValue => _initialTargetValue;
        public Difficulty Diff => _difficulty;

        /// <summary>
        /// Virtual, and read inside the BaseTest constructor, so an override runs before the
        /// subclass constructor body has set its own fields.
        /// </summary>
        public virtual int DifficultyValue
        {
            get
            {
                switch (_difficulty)
                {
                    case Difficulty.VeryEasy:
                        return 30;

                    case Difficulty.Easy:
                        return 20;

                    case Difficulty.QuiteEasy:
                        return 10;

                    case Difficulty.Normal:
                        return 0;

                    case Difficulty.QuiteHard:
                        return -10;

                    case Difficulty.Hard:
                        return -20;

                    case Difficulty.VeryHard:
                        return -30;

                    default:
                        return 0;
                }
            }
        }

        public TestResult Result { get; private set; }

        /// <summary>
        /// Collapses the ten grades into Fail or Success only.
        /// </summary>
        public TestResult SimpleResult
        {
            get
            {
                if (Result <= TestResult.LowFail)
                {
                    return TestResult.Fail;
                }

                return TestResult.Success;
            }
        }

        /// <summary>
        /// Target 55 gives Normal; 80 or more gives VeryHigh.
        /// </summary>
        public TestSuccesChance SuccessChance
        {
            get
            {
                if (_targetValue < 20)
                {
                    return TestSuccesChance.VeryLow;
                }
                else if (_targetValue < 40)
                {
                    return TestSuccesChance.Low;
                }
                else if (_targetValue < 60)
                {
                    return TestSuccesChance.Normal;
                }
                else if (_targetValue < 80)
                {
                    return TestSuccesChance.High;
                }

                return TestSuccesChance.VeryHigh;
            }
        }

        /// <summary>
        /// The critical rolls are checked first, so they win over the margin. On a failure, Deg -3
        /// or lower gives ExtremeFail: target 30 and roll 65 give -3. On a success, Deg 3 or more
        /// gives ExtremeSuccess: target 60 and roll 5 give 5, while roll 35 gives 2 and
        /// VerySuccess.
        /// </summary>
        private TestResult ComputeTestResult()
        {
            if (_resultValue == 100)
            {
                return TestResult.CriticalFail;
            }

            if (_resultValue == 1)
            {
                return TestResult.CriticalSuccess;
            }

            if (_resultValue > _targetValue)
            {
                switch (Deg)
                {
                    case -2:
                        return TestResult.VeryFail;

                    case -1:
                        return TestResult.Fail;

                    case 0:
                        return TestResult.LowFail;

                    default:
                        return TestResult.ExtremeFail;
                }
            }
            else
            {
                switch (Deg)
                {
                    case 2:
                        return TestResult.VerySuccess;

                    case 1:
                        return TestResult.Success;

                    case 0:
                        return TestResult.LowSuccess;

                    default:

                        return TestResult.ExtremeSuccess;
                }
            }
        }

        /// <summary>
        /// The order is difficulty, then modifiers, then the clamp, then the roll. Example: value
        /// 50, Hard (-20) and a +5 modifier give 35. Value 95 on VeryEasy gives 125, which is
        /// clamped to 99.
        /// </summary>
        public BaseTest(int pValue, Difficulty pDifficulty, TestModifier[] pModifiers = null, BaseDice pDice = null)
        {
            _initialTargetValue = pValue;
            _difficulty = pDifficulty;

            _targetValue = _initialTargetValue + DifficultyValue;

            if (pModifiers != null)
            {
                // Stays null when no modifiers are given, which ToString checks for.
                _modifiers = pModifiers;

                for (int i = 0; i < _modifiers.Length; i++)
                {
                    _targetValue += _modifiers[i].Value;
                }
            }

            // Le joueur à tout les coups au moins 1% de chance de réussite, et ceux après modificateur.
            // Les PNJ quand elle sont en spécialiste on aussi 1% minimum, donc que la difficulté soit normal ou tres facile
            // Sinon il l'aurrait toujours.
            // C'est drole d'ailleurs, avec la difficulté "normal", les spécialistes auront toujours une toute petite chance de rater, puirsque 1% minimum.
            if (_targetValue <= 0)
            {
                _targetValue = 1;
            }
            else if (_targetValue >= 100)
            {
                _targetValue = 99;
            }

            // Without a die there is no roll and _dice stays unset. ReRoll needs _dice, which is
            // only assigned here.
            if (pDice != null)
            {
                _dice = pDice;
                ReRoll();
            }
        }

        /// <summary>
        /// The modifier section is written only when modifiers were given.
        /// </summary>
        public override string ToString()
        {
            System.Text.StringBuilder lInfo = new System.Text.StringBuilder(string.Format("Test \"{0}\" {1}: Initial Target = {2} ", TargetName, _difficulty, _initialTargetValue));

            if (_modifiers != null)
            {
                lInfo.Append(string.Format("Modifier ({0}) =", _modifiers.Length));

                for (int i = 0; i < _modifiers.Length; i++)
                {
                    lInfo.Append(string.Format(" {0} : {1}", _modifiers[i].KeyName, _modifiers[i].Value));
                }
            }

            lInfo.Append(string.Format("Target = {0} Result = {1} Success = {2} Deg = {3}", _targetValue, _resultValue, Success, Deg));
            return lInfo.ToString();
        }

        public void NoRetry()
        {
            HasRetry = true;
        }

        //Relance le dés pour obtenir le résulat de test, utile en combat.
        public void ReRoll()
        {
            // Replaces the roll and the stored Result together. Success, Deg and DiffValue read
            // the roll directly, so they follow the new roll too.
            _resultValue = _dice.Roll();
            Result = ComputeTestResult();
        }
    }
}
