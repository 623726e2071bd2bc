/*
 * Serializable records for a test: its difficulty, a target enum value, the GUIDs of the input
 * ports feeding it, and optional assist condition data. GenericTestData fixes the enum type to
 * System.Enum and keeps the target's name as a string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SELVILIN.RPG;
using SELVILIN.Graph;

namespace SELVILIN {
    [Serializable]
    public class GenericTestData : TestData<Enum> {
        /// <summary>
        /// Shares its name with the inherited Enum field and hides it, so code typed as
        /// GenericTestData reads this string while code typed as TestData&lt;Enum&gt; reads the
        /// enum.
        /// </summary>
        public string TargetType;

        public GenericTestData(string pInputPortGuid) : base(pInputPortGuid) { }
        public GenericTestData(Enum pTargetType, BaseTest.Difficulty pDifficulty, List<string> pInputPortGuids, ConditionData pConditionalData) : base(pTargetType, pDifficulty, pInputPortGuids, pConditionalData) {
            TargetType = pTargetType.ToString();
        }
    }

    [Serializable] public class TestData<T> where T : Enum {
        public BaseTest.Difficulty Difficulty = BaseTest.Difficulty.Normal;
        public T TargetType;
        public List<string> InputPortGuids = new List<string>();
        public ConditionData AssistConditionData;

        public TestData(string pInputPortGuid) {
            // Starts the list with that one port and leaves TargetType at its default.
            InputPortGuids.Add(pInputPortGuid);
            Difficulty = BaseTest.Difficulty.Normal;
        }

        public TestData(T pTargetType, BaseTest.Difficulty pDifficulty, List<string> pInputPortGuids) {
            Difficulty = pDifficulty;
            TargetType = pTargetType;
            // Keeps the caller's list itself, so later changes to it show here.
            InputPortGuids = pInputPortGuids;
        }

        public TestData(T pTargetType, BaseTest.Difficulty pDifficulty, List<string> pInputPortGuids, ConditionData pConditionalData) {
            Difficulty = pDifficulty;
            TargetType = pTargetType;
            InputPortGuids = pInputPortGuids;
            AssistConditionData = pConditionalData;
        }

        public override string ToString() {
            // The first GUID counts as the main input and the rest as assists: Normal difficulty
            // with three GUIDs reads "Normal <target> test preview 2 Assist". With one GUID the
            // string ends in a space.
            return $"{Difficulty} {TargetType} test preview " +
                $"{(InputPortGuids.Count > 1 ? $"{InputPortGuids.Count - 1} Assist" : "")}";
        }
    }
}
