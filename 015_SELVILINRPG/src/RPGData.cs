/*
 * Data asset mapping each test success chance and each test result to a display color, edited as
 * inspector arrays of enum and color pairs.
 */
using UnityEngine;
using SELVILIN.Extensions;

namespace SELVILIN.RPG
{
    [CreateAssetMenu(fileName = "RPGData", menuName = "Data/RPG")]
    [System.Serializable]
    public class RPGData : ScriptableObject
    {
        #region nested Sucess Chance struct
        [System.Serializable]
        public struct TestSuccesChanceColor
        {
            public BaseTest.TestSuccesChance TestSuccesChance;
            public Color Color;
        }
        #endregion

        [ArrayElementTitle("TestSuccesChance"), SerializeField] private TestSuccesChanceColor[] _successChanceColors = null;

        #region nested Result struct
        [System.Serializable]
        public struct TestResultColor
        {
            public BaseTest.TestResult TestResult;
            public Color Color;
        }
        #endregion

        [ArrayElementTitle("TestResult"), SerializeField] private TestResultColor[] _resultColors = null;

        public Color GetSuccessColor(BaseTest.TestSuccesChance pChance)
        {
            // Looks up the pair with the matching chance and returns its color; GetResultColor
            // does the same for results.
            return _successChanceColors.FirstOrDefault(x => x.TestSuccesChance == pChance).Color;
        }

        public Color GetResultColor(BaseTest.TestResult pResult)
        {
            return _resultColors.FirstOrDefault(x => x.TestResult == pResult).Color;
        }
    }
}
