#define STORY_NODE_PICK_BROADCAST
#define STORY_NODE_BROADCAST

using System;
using System.Xml.Serialization;
using UnityEngine;
using Ink.Runtime;
using TMPro;
using SELVILIN.OWH;
using SELVILIN.Async;
#if UNITY_EDITOR
using UnityEditor;
#endif

namespace SELVILIN.Story
{
    public partial class StoryManager : MonoBehaviour
    {
        private void InkAcrobaticsTestPreviewAssisted(string lCharacter, string lAssist, string lDifficulty)
        {
            AcrobaticsTestPreview(GetCharacterFromListValue(lCharacter), new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, 
            Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkMentalResilienceTestPreviewAssisted(string lCharacter, string lAssist, string lDifficulty)
        {
            MentalResilienceTestPreview(GetCharacterFromListValue(lCharacter), new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, 
            Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }


        private void InkPerceptionTestPreviewAssisted(string lCharacter, string lAssist, string lDifficulty)
        {
            PerceptionTestPreview(GetCharacterFromListValue(lCharacter), new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, 
            Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkStealthTestPreviewAssisted(string lCharacter, string lAssist, string lDifficulty)
        {
            StealthTestPreview(GetCharacterFromListValue(lCharacter), new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, 
            Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkMeleeTest(string lCharacter, string lDifficulty)
        {
            MeleeTest(GetCharacterFromListValue(lCharacter), Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkShootingTest(string lCharacter, string lDifficulty)
        {
            ShootingTest(GetCharacterFromListValue(lCharacter), Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkStrengthTest(string lCharacter, string lDifficulty)
        {
            StrengthTest(GetCharacterFromListValue(lCharacter), Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkEnduranceTest(string lCharacter, string lDifficulty)
        {
            EnduranceTest(GetCharacterFromListValue(lCharacter), Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkDexterityTest(string lCharacter, string lDifficulty)
        {
            DexterityTest(GetCharacterFromListValue(lCharacter), Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkAgilityTest(string lCharacter, string lDifficulty)
        {
            AgilityTest(GetCharacterFromListValue(lCharacter), Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkIntelligenceTest(string lCharacter, string lDifficulty)
        {
            IntelligenceTest(GetCharacterFromListValue(lCharacter), Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkCharismaTest(string lCharacter, string lDifficulty)
        {
            CharismaTest(GetCharacterFromListValue(lCharacter), Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkMindTest(string lCharacter, string lDifficulty)
        {
            MindTest(GetCharacterFromListValue(lCharacter), Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkPersuasionTest(string lCharacter, string lDifficulty)
        {
            PersuasionTest(GetCharacterFromListValue(lCharacter), Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkMetabolismTest(string lCharacter, string lDifficulty)
        {
            MetabolismTest(GetCharacterFromListValue(lCharacter), Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkIntimidationTest(string lCharacter, string lDifficulty)
        {
            IntimidationTest(GetCharacterFromListValue(lCharacter), Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkCommandmentTest(string lCharacter, string lDifficulty)
        {
            CommandmentTest(GetCharacterFromListValue(lCharacter), Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkConjurationTest(string lCharacter, string lDifficulty)
        {
            ConjurationTest(GetCharacterFromListValue(lCharacter), Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkManipulationTest(string lCharacter, string lDifficulty)
        {
            ManipulationTest(GetCharacterFromListValue(lCharacter), Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkOccultismTest(string lCharacter, string lDifficulty)
        {
            OccultismTest(GetCharacterFromListValue(lCharacter), Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkInvestigationTest(string lCharacter, string lDifficulty)
        {
            InvestigationTest(GetCharacterFromListValue(lCharacter), Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkAcrobaticsTest(string lCharacter, string lDifficulty)
        {
            AcrobaticsTest(GetCharacterFromListValue(lCharacter), Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkMentalResilienceTest(string lCharacter, string lDifficulty)
        {
            MentalResilienceTest(GetCharacterFromListValue(lCharacter), Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }


        private void InkPerceptionTest(string lCharacter, string lDifficulty)
        {
            PerceptionTest(GetCharacterFromListValue(lCharacter), Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkStealthTest(string lCharacter, string lDifficulty)
        {
            StealthTest(GetCharacterFromListValue(lCharacter), Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkMeleeSimpleTest(string lCharacter, string lDifficulty)
        {
            MeleeSimpleTest(GetCharacterFromListValue(lCharacter), Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkShootingSimpleTest(string lCharacter, string lDifficulty)
        {
            ShootingSimpleTest(GetCharacterFromListValue(lCharacter), Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkStrengthSimpleTest(string lCharacter, string lDifficulty)
        {
            StrengthSimpleTest(GetCharacterFromListValue(lCharacter), Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkEnduranceSimpleTest(string lCharacter, string lDifficulty)
        {
            EnduranceSimpleTest(GetCharacterFromListValue(lCharacter), Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkDexteritySimpleTest(string lCharacter, string lDifficulty)
        {
            DexteritySimpleTest(GetCharacterFromListValue(lCharacter), Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkAgilitySimpleTest(string lCharacter, string lDifficulty)
        {
            AgilitySimpleTest(GetCharacterFromListValue(lCharacter), Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkIntelligenceSimpleTest(string lCharacter, string lDifficulty)
        {
            IntelligenceSimpleTest(GetCharacterFromListValue(lCharacter), Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkCharismaSimpleTest(string lCharacter, string lDifficulty)
        {
            CharismaSimpleTest(GetCharacterFromListValue(lCharacter), Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkMindSimpleTest(string lCharacter, string lDifficulty)
        {
            MindSimpleTest(GetCharacterFromListValue(lCharacter), Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkPersuasionSimpleTest(string lCharacter, string lDifficulty)
        {
            PersuasionSimpleTest(GetCharacterFromListValue(lCharacter), Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkMetabolismSimpleTest(string lCharacter, string lDifficulty)
        {
            MetabolismSimpleTest(GetCharacterFromListValue(lCharacter), Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkIntimidationSimpleTest(string lCharacter, string lDifficulty)
        {
            IntimidationSimpleTest(GetCharacterFromListValue(lCharacter), Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkCommandmentSimpleTest(string lCharacter, string lDifficulty)
        {
            CommandmentSimpleTest(GetCharacterFromListValue(lCharacter), Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkConjurationSimpleTest(string lCharacter, string lDifficulty)
        {
            ConjurationSimpleTest(GetCharacterFromListValue(lCharacter), Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkManipulationSimpleTest(string lCharacter, string lDifficulty)
        {
            ManipulationSimpleTest(GetCharacterFromListValue(lCharacter), Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkOccultismSimpleTest(string lCharacter, string lDifficulty)
        {
            OccultismSimpleTest(GetCharacterFromListValue(lCharacter), Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkInvestigationSimpleTest(string lCharacter, string lDifficulty)
        {
            InvestigationSimpleTest(GetCharacterFromListValue(lCharacter), Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkAcrobaticsSimpleTest(string lCharacter, string lDifficulty)
        {
            AcrobaticsSimpleTest(GetCharacterFromListValue(lCharacter), Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkMentalResilienceSimpleTest(string lCharacter, string lDifficulty)
        {
            MentalResilienceSimpleTest(GetCharacterFromListValue(lCharacter), Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }


        private void InkPerceptionSimpleTest(string lCharacter, string lDifficulty)
        {
            PerceptionSimpleTest(GetCharacterFromListValue(lCharacter), Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkStealthSimpleTest(string lCharacter, string lDifficulty)
        {
            StealthSimpleTest(GetCharacterFromListValue(lCharacter), Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkMeleeTestAssisted(string lCharacter, string lAssist, string lDifficulty)
        {
            MeleeTest(GetCharacterFromListValue(lCharacter), new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, 
            Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkShootingTestAssisted(string lCharacter, string lAssist, string lDifficulty)
        {
            ShootingTest(GetCharacterFromListValue(lCharacter), new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, 
            Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkStrengthTestAssisted(string lCharacter, string lAssist, string lDifficulty)
        {
            StrengthTest(GetCharacterFromListValue(lCharacter), new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, 
            Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkEnduranceTestAssisted(string lCharacter, string lAssist, string lDifficulty)
        {
            EnduranceTest(GetCharacterFromListValue(lCharacter), new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, 
            Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkDexterityTestAssisted(string lCharacter, string lAssist, string lDifficulty)
        {
            DexterityTest(GetCharacterFromListValue(lCharacter), new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, 
            Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkAgilityTestAssisted(string lCharacter, string lAssist, string lDifficulty)
        {
            AgilityTest(GetCharacterFromListValue(lCharacter), new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, 
            Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkIntelligenceTestAssisted(string lCharacter, string lAssist, string lDifficulty)
        {
            IntelligenceTest(GetCharacterFromListValue(lCharacter), new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, 
            Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkCharismaTestAssisted(string lCharacter, string lAssist, string lDifficulty)
        {
            CharismaTest(GetCharacterFromListValue(lCharacter), new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, 
            Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkMindTestAssisted(string lCharacter, string lAssist, string lDifficulty)
        {
            MindTest(GetCharacterFromListValue(lCharacter), new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, 
            Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkPersuasionTestAssisted(string lCharacter, string lAssist, string lDifficulty)
        {
            PersuasionTest(GetCharacterFromListValue(lCharacter), new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, 
            Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkMetabolismTestAssisted(string lCharacter, string lAssist, string lDifficulty)
        {
            MetabolismTest(GetCharacterFromListValue(lCharacter), new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, 
            Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkIntimidationTestAssisted(string lCharacter, string lAssist, string lDifficulty)
        {
            IntimidationTest(GetCharacterFromListValue(lCharacter), new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, 
            Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkCommandmentTestAssisted(string lCharacter, string lAssist, string lDifficulty)
        {
            CommandmentTest(GetCharacterFromListValue(lCharacter), new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, 
            Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkConjurationTestAssisted(string lCharacter, string lAssist, string lDifficulty)
        {
            ConjurationTest(GetCharacterFromListValue(lCharacter), new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, 
            Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkManipulationTestAssisted(string lCharacter, string lAssist, string lDifficulty)
        {
            ManipulationTest(GetCharacterFromListValue(lCharacter), new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, 
            Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkOccultismTestAssisted(string lCharacter, string lAssist, string lDifficulty)
        {
            OccultismTest(GetCharacterFromListValue(lCharacter), new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, 
            Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkInvestigationTestAssisted(string lCharacter, string lAssist, string lDifficulty)
        {
            InvestigationTest(GetCharacterFromListValue(lCharacter), new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, 
            Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkAcrobaticsTestAssisted(string lCharacter, string lAssist, string lDifficulty)
        {
            AcrobaticsTest(GetCharacterFromListValue(lCharacter), new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, 
            Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkMentalResilienceTestAssisted(string lCharacter, string lAssist, string lDifficulty)
        {
            MentalResilienceTest(GetCharacterFromListValue(lCharacter), new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, 
            Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkPerceptionTestAssisted(string lCharacter, string lAssist, string lDifficulty)
        {
            PerceptionTest(GetCharacterFromListValue(lCharacter), new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, 
            Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkStealthTestAssisted(string lCharacter, string lAssist, string lDifficulty)
        {
            StealthTest(GetCharacterFromListValue(lCharacter), new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, 
            Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkMeleeSimpleTestAssisted(string lCharacter, string lAssist, string lDifficulty)
        {
            MeleeSimpleTest(GetCharacterFromListValue(lCharacter), new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, 
            Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkShootingSimpleTestAssisted(string lCharacter, string lAssist, string lDifficulty)
        {
            ShootingSimpleTest(GetCharacterFromListValue(lCharacter), new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, 
            Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkStrengthSimpleTestAssisted(string lCharacter, string lAssist, string lDifficulty)
        {
            StrengthSimpleTest(GetCharacterFromListValue(lCharacter), new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, 
            Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkEnduranceSimpleTestAssisted(string lCharacter, string lAssist, string lDifficulty)
        {
            EnduranceSimpleTest(GetCharacterFromListValue(lCharacter), new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, 
            Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkDexteritySimpleTestAssisted(string lCharacter, string lAssist, string lDifficulty)
        {
            DexteritySimpleTest(GetCharacterFromListValue(lCharacter), new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, 
            Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkAgilitySimpleTestAssisted(string lCharacter, string lAssist, string lDifficulty)
        {
            AgilitySimpleTest(GetCharacterFromListValue(lCharacter), new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, 
            Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkIntelligenceSimpleTestAssisted(string lCharacter, string lAssist, string lDifficulty)
        {
            IntelligenceSimpleTest(GetCharacterFromListValue(lCharacter), new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, 
            Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkCharismaSimpleTestAssisted(string lCharacter, string lAssist, string lDifficulty)
        {
            CharismaSimpleTest(GetCharacterFromListValue(lCharacter), new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, 
            Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }

        private void InkMindSimpleTestAssisted(string lCharacter, string lAssist, string lDifficulty)
        {
            MindSimpleTest(GetCharacterFromListValue(lCharacter), new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, 
            Enum.Parse<RPG.BaseTest.Difficulty>(lDifficulty));
        }
    }
}
