/*
 * Builds attribute and skill tests for a character through its Profile, then sends each test
 * either to the dialog window as a preview or into one of two queues. The preview methods call the
 * matching Profile test method with false as its second argument and pass the resulting test
 * object straight to _dialogWindow.SetTestPreview, so nothing is queued. The plain and Simple
 * methods call the same Profile methods with true. They then pass the profile, the test and a flag
 * saying whether the character is PlayerCharacter to QueueTest or QueueSimpleTest. No state is
 * kept here apart from the _dialogWindow and PlayerCharacter members of the partial class.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using Ink.Runtime;
using SELVILIN.Extensions;
using SELVILIN.Localization;
using SELVILIN.UI;
using SELVILIN.RPG;
using System;
using SELVILIN.OWH;
using Random = UnityEngine.Random;

namespace SELVILIN.Story
{
    public partial class StoryManager : MonoBehaviour
    {
        #region Test delegators

        /// <summary>
        /// This preview overload takes no assisting characters and gets its modifiers as an array,
        /// which is forwarded unchanged, including the null default. A later overload with the same
        /// name takes assists and a List. A call such as PerceptionTestPreview(c, d) binds to this
        /// one, because the other overload needs an assists argument in second place.
        /// </summary>
        public void PerceptionTestPreview(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            // The false here is the only argument that differs from the queued PerceptionTest
            // further down, which builds the same test with true.
            var wTest = pCharacter.Profile.PerceptionTest(pDiff, false, pModifiers);
            // Only the test object reaches the window; the character and difficulty are not passed
            // to it separately.
            _dialogWindow.SetTestPreview(wTest);
        }

        /// <summary>
        /// This has the same shape as the perception preview above: no assists, array modifiers,
        /// Profile called with false, and the result shown through SetTestPreview. Its assisted
        /// twin appears near the end of the preview group.
        /// </summary>
        public void StealthTestPreview(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            var wTest = pCharacter.Profile.StealthTest(pDiff, false, pModifiers);
            _dialogWindow.SetTestPreview(wTest);
        }

        /// <summary>
        /// Assisted previews take the helping characters as pAssists and the modifiers as a List
        /// instead of an array. Both are passed to the Profile method in the order difficulty,
        /// false, assists, modifiers. pCharacter is dereferenced through Profile with no null check
        /// before anything else runs.
        /// </summary>
        public void StrengthTestPreview(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            // A null pModifiers default is forwarded as null, so the Profile method alone decides
            // how an absent modifier list affects the previewed test.
            var wTest = pCharacter.Profile.StrengthTest(pDiff, false, pAssists, pModifiers);
            // Each call passes its newly built test to SetTestPreview, so the most recent preview
            // call is the last one the window receives.
            _dialogWindow.SetTestPreview(wTest);
        }

        /// <summary>
        /// This is the endurance version of the assisted preview pattern; only the Profile method
        /// called differs from the strength preview.
        /// </summary>
        public void EnduranceTestPreview(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            var wTest = pCharacter.Profile.EnduranceTest(pDiff, false, pAssists, pModifiers);
            _dialogWindow.SetTestPreview(wTest);
        }
        /// <summary>
        /// This is the dexterity preview; assists and the modifier list go to Profile.DexterityTest
        /// exactly as given, with no filtering or copying here.
        /// </summary>
        public void DexterityTestPreview(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            var wTest = pCharacter.Profile.DexterityTest(pDiff, false, pAssists, pModifiers);
            _dialogWindow.SetTestPreview(wTest);
        }
        /// <summary>
        /// This is the agility preview and follows the same false-flag, assisted call as the ones
        /// above.
        /// </summary>
        public void AgilityTestPreview(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            var wTest = pCharacter.Profile.AgilityTest(pDiff, false, pAssists, pModifiers);
            _dialogWindow.SetTestPreview(wTest);
        }

        /// <summary>
        /// This is the intelligence preview. Because the helpers arrive as an OWHCharacter array,
        /// an empty array and null are both passed through without any distinction made here.
        /// </summary>
        public void IntelligenceTestPreview(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            var wTest = pCharacter.Profile.IntelligenceTest(pDiff, false, pAssists, pModifiers);
            _dialogWindow.SetTestPreview(wTest);
        }

        /// <summary>
        /// This charisma preview shows the test built by Profile.CharismaTest and keeps no
        /// reference to it afterwards.
        /// </summary>
        public void CharismaTestPreview(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            var wTest = pCharacter.Profile.CharismaTest(pDiff, false, pAssists, pModifiers);
            _dialogWindow.SetTestPreview(wTest);
        }

        /// <summary>
        /// This mind preview calls Profile.MindTest with the same argument order as every assisted
        /// preview.
        /// </summary>
        public void MindTestPreview(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            var wTest = pCharacter.Profile.MindTest(pDiff, false, pAssists, pModifiers);
            _dialogWindow.SetTestPreview(wTest);
        }

        /// <summary>
        /// This is the melee preview; the queued MeleeTest and MeleeSimpleTest below build their
        /// test without the assists passed here.
        /// </summary>
        public void MeleeTestPreview(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            var wTest = pCharacter.Profile.MeleeTest(pDiff, false, pAssists, pModifiers);
            _dialogWindow.SetTestPreview(wTest);
        }

        /// <summary>
        /// This is the shooting preview; it pairs with ShootingTest and ShootingSimpleTest, which
        /// use true and an array of modifiers instead.
        /// </summary>
        public void ShootingTestPreview(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            var wTest = pCharacter.Profile.ShootingTest(pDiff, false, pAssists, pModifiers);
            _dialogWindow.SetTestPreview(wTest);
        }

        /// <summary>
        /// This persuasion preview forwards its assists and List modifiers to
        /// Profile.PersuasionTest.
        /// </summary>
        public void PersuasionTestPreview(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            var wTest = pCharacter.Profile.PersuasionTest(pDiff, false, pAssists, pModifiers);
            _dialogWindow.SetTestPreview(wTest);
        }

        /// <summary>
        /// This metabolism preview is built with false and shown, but never queued.
        /// </summary>
        public void MetabolismTestPreview(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            var wTest = pCharacter.Profile.MetabolismTest(pDiff, false, pAssists, pModifiers);
            _dialogWindow.SetTestPreview(wTest);
        }

        /// <summary>
        /// This intimidation preview follows the same two steps: build the test from the profile,
        /// then hand it to the dialog window.
        /// </summary>
        public void IntimidationTestPreview(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            var wTest = pCharacter.Profile.IntimidationTest(pDiff, false, pAssists, pModifiers);
            _dialogWindow.SetTestPreview(wTest);
        }

        /// <summary>
        /// This commandment preview calls Profile.CommandmentTest with the assisted argument list.
        /// </summary>
        public void CommandmentTestPreview(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            var wTest = pCharacter.Profile.CommandmentTest(pDiff, false, pAssists, pModifiers);
            _dialogWindow.SetTestPreview(wTest);
        }

        /// <summary>
        /// This conjuration preview has its queued counterparts in ConjurationTest and
        /// ConjurationSimpleTest.
        /// </summary>
        public void ConjurationTestPreview(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            var wTest = pCharacter.Profile.ConjurationTest(pDiff, false, pAssists, pModifiers);
            _dialogWindow.SetTestPreview(wTest);
        }

        /// <summary>
        /// This manipulation preview has the same structure as the conjuration preview above.
        /// </summary>
        public void ManipulationTestPreview(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            var wTest = pCharacter.Profile.ManipulationTest(pDiff, false, pAssists, pModifiers);
            _dialogWindow.SetTestPreview(wTest);
        }

        /// <summary>
        /// This occultism preview has a queued counterpart in OccultismTest, which uses QueueTest.
        /// </summary>
        public void OccultismTestPreview(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            var wTest = pCharacter.Profile.OccultismTest(pDiff, false, pAssists, pModifiers);
            _dialogWindow.SetTestPreview(wTest);
        }

        /// <summary>
        /// This investigation preview passes pAssists and pModifiers straight to
        /// Profile.InvestigationTest.
        /// </summary>
        public void InvestigationTestPreview(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            var wTest = pCharacter.Profile.InvestigationTest(pDiff, false, pAssists, pModifiers);
            _dialogWindow.SetTestPreview(wTest);
        }

        /// <summary>
        /// This acrobatics preview has a queued counterpart in AcrobaticsTest.
        /// </summary>
        public void AcrobaticsTestPreview(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            var wTest = pCharacter.Profile.AcrobaticsTest(pDiff, false, pAssists, pModifiers);
            _dialogWindow.SetTestPreview(wTest);
        }
        
        /// <summary>
        /// This mental resilience preview pairs with MentalResilienceTest further down.
        /// </summary>
        public void MentalResilienceTestPreview(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            var wTest = pCharacter.Profile.MentalResilienceTest(pDiff, false, pAssists, pModifiers);
            _dialogWindow.SetTestPreview(wTest);
        }        
        
        /// <summary>
        /// This is the assisted overload of PerceptionTestPreview. C# picks it whenever the second
        /// argument is an OWHCharacter array, including a literal null, because a Difficulty cannot
        /// take null. Choosing this overload also means the modifiers must be given as a List, not
        /// an array.
        /// </summary>
        public void PerceptionTestPreview(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            var wTest = pCharacter.Profile.PerceptionTest(pDiff, false, pAssists, pModifiers);
            _dialogWindow.SetTestPreview(wTest);
        }        
        
        /// <summary>
        /// This is the assisted StealthTestPreview overload; overload selection works the same way
        /// as for perception above.
        /// </summary>
        public void StealthTestPreview(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            var wTest = pCharacter.Profile.StealthTest(pDiff, false, pAssists, pModifiers);
            _dialogWindow.SetTestPreview(wTest);
        }

        /// <summary>
        /// The queued methods take no assists and accept modifiers only as an array. The Profile
        /// test is built with true, and QueueTest then receives the profile, that test, and whether
        /// pCharacter equals PlayerCharacter. For a companion or an NPC that last argument is
        /// false. Nothing is shown in the dialog window from these methods.
        /// </summary>
        public void StrengthTest(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            // pCharacter.Profile is read twice, once as the owner argument and once to build the
            // test, so both refer to the same character.
            QueueTest(pCharacter.Profile, pCharacter.Profile.StrengthTest(pDiff, true, pModifiers), pCharacter == PlayerCharacter);
        }
        /// <summary>
        /// This queues an endurance test; it passes the same three QueueTest arguments as the
        /// strength version.
        /// </summary>
        public void EnduranceTest(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            QueueTest(pCharacter.Profile, pCharacter.Profile.EnduranceTest(pDiff, true, pModifiers), pCharacter == PlayerCharacter);
        }
        /// <summary>
        /// This queues a dexterity test with a player flag taken from comparing the character with
        /// PlayerCharacter.
        /// </summary>
        public void DexterityTest(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            QueueTest(pCharacter.Profile, pCharacter.Profile.DexterityTest(pDiff, true, pModifiers), pCharacter == PlayerCharacter);
        }
        /// <summary>
        /// This queues an agility test, built with true and forwarded to QueueTest.
        /// </summary>
        public void AgilityTest(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            QueueTest(pCharacter.Profile, pCharacter.Profile.AgilityTest(pDiff, true, pModifiers), pCharacter == PlayerCharacter);
        }

        /// <summary>
        /// This queues an intelligence test; the modifier array, null by default, is passed
        /// unchanged to the profile.
        /// </summary>
        public void IntelligenceTest(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            QueueTest(pCharacter.Profile, pCharacter.Profile.IntelligenceTest(pDiff, true, pModifiers), pCharacter == PlayerCharacter);
        }

        /// <summary>
        /// This queues a charisma test; its preview counterpart can also take assisting characters,
        /// but this one cannot.
        /// </summary>
        public void CharismaTest(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            QueueTest(pCharacter.Profile, pCharacter.Profile.CharismaTest(pDiff, true, pModifiers), pCharacter == PlayerCharacter);
        }

        /// <summary>
        /// This queues a mind test for pCharacter through QueueTest.
        /// </summary>
        public void MindTest(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            QueueTest(pCharacter.Profile, pCharacter.Profile.MindTest(pDiff, true, pModifiers), pCharacter == PlayerCharacter);
        }

        /// <summary>
        /// This queues a melee test through QueueTest; MeleeSimpleTest below builds the identical
        /// test but queues it through QueueSimpleTest.
        /// </summary>
        public void MeleeTest(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            QueueTest(pCharacter.Profile, pCharacter.Profile.MeleeTest(pDiff, true, pModifiers), pCharacter == PlayerCharacter);
        }

        /// <summary>
        /// This queues a shooting test, and ShootingSimpleTest is its QueueSimpleTest counterpart.
        /// </summary>
        public void ShootingTest(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            QueueTest(pCharacter.Profile, pCharacter.Profile.ShootingTest(pDiff, true, pModifiers), pCharacter == PlayerCharacter);
        }

        /// <summary>
        /// This queues a persuasion test with the same argument pattern.
        /// </summary>
        public void PersuasionTest(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            QueueTest(pCharacter.Profile, pCharacter.Profile.PersuasionTest(pDiff, true, pModifiers), pCharacter == PlayerCharacter);
        }

        /// <summary>
        /// This queues a metabolism test through QueueTest.
        /// </summary>
        public void MetabolismTest(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            QueueTest(pCharacter.Profile, pCharacter.Profile.MetabolismTest(pDiff, true, pModifiers), pCharacter == PlayerCharacter);
        }

        /// <summary>
        /// This queues an intimidation test; pCharacter must not be null because its Profile is
        /// read first.
        /// </summary>
        public void IntimidationTest(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            QueueTest(pCharacter.Profile, pCharacter.Profile.IntimidationTest(pDiff, true, pModifiers), pCharacter == PlayerCharacter);
        }

        /// <summary>
        /// This queues a commandment test built with true.
        /// </summary>
        public void CommandmentTest(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            QueueTest(pCharacter.Profile, pCharacter.Profile.CommandmentTest(pDiff, true, pModifiers), pCharacter == PlayerCharacter);
        }

        /// <summary>
        /// This queues a conjuration test through QueueTest.
        /// </summary>
        public void ConjurationTest(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            QueueTest(pCharacter.Profile, pCharacter.Profile.ConjurationTest(pDiff, true, pModifiers), pCharacter == PlayerCharacter);
        }

        /// <summary>
        /// This queues a manipulation test through QueueTest.
        /// </summary>
        public void ManipulationTest(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            QueueTest(pCharacter.Profile, pCharacter.Profile.ManipulationTest(pDiff, true, pModifiers), pCharacter == PlayerCharacter);
        }

        /// <summary>
        /// This queues an occultism test.
        /// </summary>
        public void OccultismTest(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            QueueTest(pCharacter.Profile, pCharacter.Profile.OccultismTest(pDiff, true, pModifiers), pCharacter == PlayerCharacter);
        }

        /// <summary>
        /// This queues an investigation test.
        /// </summary>
        public void InvestigationTest(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            QueueTest(pCharacter.Profile, pCharacter.Profile.InvestigationTest(pDiff, true, pModifiers), pCharacter == PlayerCharacter);
        }

        /// <summary>
        /// This queues an acrobatics test through QueueTest.
        /// </summary>
        public void AcrobaticsTest(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            QueueTest(pCharacter.Profile, pCharacter.Profile.AcrobaticsTest(pDiff, true, pModifiers), pCharacter == PlayerCharacter);
        }        
        
        /// <summary>
        /// This queues a mental resilience test.
        /// </summary>
        public void MentalResilienceTest(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            QueueTest(pCharacter.Profile, pCharacter.Profile.MentalResilienceTest(pDiff, true, pModifiers), pCharacter == PlayerCharacter);
        }         
        
        /// <summary>
        /// Unlike its preview, perception has only one queued overload, without assists.
        /// </summary>
        public void PerceptionTest(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            QueueTest(pCharacter.Profile, pCharacter.Profile.PerceptionTest(pDiff, true, pModifiers), pCharacter == PlayerCharacter);
        }         
        
        /// <summary>
        /// This queues a stealth test with a single overload, matching perception above.
        /// </summary>
        public void StealthTest(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            QueueTest(pCharacter.Profile, pCharacter.Profile.StealthTest(pDiff, true, pModifiers), pCharacter == PlayerCharacter);
        }     
        
        /// <summary>
        /// The Simple variants build the same test as the matching plain method, with true and the
        /// same modifiers. They differ only in sending the test to QueueSimpleTest instead of
        /// QueueTest, with the same profile and player-flag arguments.
        /// </summary>
        public void MeleeSimpleTest(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            QueueSimpleTest(pCharacter.Profile, pCharacter.Profile.MeleeTest(pDiff, true, pModifiers), pCharacter == PlayerCharacter);
        }

        /// <summary>
        /// This builds the shooting test exactly as ShootingTest does, then routes it to
        /// QueueSimpleTest.
        /// </summary>
        public void ShootingSimpleTest(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            QueueSimpleTest(pCharacter.Profile, pCharacter.Profile.ShootingTest(pDiff, true, pModifiers), pCharacter == PlayerCharacter);
        }        
        
        /// <summary>
        /// This strength test is queued through QueueSimpleTest.
        /// </summary>
        public void StrengthSimpleTest(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            QueueSimpleTest(pCharacter.Profile, pCharacter.Profile.StrengthTest(pDiff, true, pModifiers), pCharacter == PlayerCharacter);
        }        
        
        /// <summary>
        /// This endurance test is queued through QueueSimpleTest.
        /// </summary>
        public void EnduranceSimpleTest(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            QueueSimpleTest(pCharacter.Profile, pCharacter.Profile.EnduranceTest(pDiff, true, pModifiers), pCharacter == PlayerCharacter);
        }        
        
        /// <summary>
        /// This dexterity test is queued through QueueSimpleTest.
        /// </summary>
        public void DexteritySimpleTest(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            QueueSimpleTest(pCharacter.Profile, pCharacter.Profile.DexterityTest(pDiff, true, pModifiers), pCharacter == PlayerCharacter);
        }

        /// <summary>
        /// This agility test is queued through QueueSimpleTest.
        /// </summary>
        public void AgilitySimpleTest(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            QueueSimpleTest(pCharacter.Profile, pCharacter.Profile.AgilityTest(pDiff, true, pModifiers), pCharacter == PlayerCharacter);
        }        
        
        /// <summary>
        /// This intelligence test is queued through QueueSimpleTest.
        /// </summary>
        public void IntelligenceSimpleTest(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            QueueSimpleTest(pCharacter.Profile, pCharacter.Profile.IntelligenceTest(pDiff, true, pModifiers), pCharacter == PlayerCharacter);
        }        
        
        /// <summary>
        /// This charisma test is queued through QueueSimpleTest.
        /// </summary>
        public void CharismaSimpleTest(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            QueueSimpleTest(pCharacter.Profile, pCharacter.Profile.CharismaTest(pDiff, true, pModifiers), pCharacter == PlayerCharacter);
        }        
        
        /// <summary>
        /// This mind test is queued through QueueSimpleTest.
        /// </summary>
        public void MindSimpleTest(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            QueueSimpleTest(pCharacter.Profile, pCharacter.Profile.MindTest(pDiff, true, pModifiers), pCharacter == PlayerCharacter);
        }        
        
        /// <summary>
        /// This persuasion test is queued through QueueSimpleTest.
        /// </summary>
        public void PersuasionSimpleTest(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            QueueSimpleTest(pCharacter.Profile, pCharacter.Profile.PersuasionTest(pDiff, true, pModifiers), pCharacter == PlayerCharacter);
        }        
        
        /// <summary>
        /// This metabolism test is queued through QueueSimpleTest.
        /// </summary>
        public void MetabolismSimpleTest(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            QueueSimpleTest(pCharacter.Profile, pCharacter.Profile.MetabolismTest(pDiff, true, pModifiers), pCharacter == PlayerCharacter);
        }        
        
        /// <summary>
        /// This intimidation test is queued through QueueSimpleTest.
        /// </summary>
        public void IntimidationSimpleTest(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            QueueSimpleTest(pCharacter.Profile, pCharacter.Profile.IntimidationTest(pDiff, true, pModifiers), pCharacter == PlayerCharacter);
        }        
        
        /// <summary>
        /// This commandment test is queued through QueueSimpleTest.
        /// </summary>
        public void CommandmentSimpleTest(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            QueueSimpleTest(pCharacter.Profile, pCharacter.Profile.CommandmentTest(pDiff, true, pModifiers), pCharacter == PlayerCharacter);
        }        
        
        /// <summary>
        /// This conjuration test is queued through QueueSimpleTest.
        /// </summary>
        public void ConjurationSimpleTest(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            QueueSimpleTest(pCharacter.Profile, pCharacter.Profile.ConjurationTest(pDiff, true, pModifiers), pCharacter == PlayerCharacter);
        }        
        
        /// <summary>
        /// This manipulation test is queued through QueueSimpleTest, with the player flag computed
        /// the same way as in every queued method here.
        /// </summary>
        public void ManipulationSimpleTest(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            QueueSimpleTest(pCharacter.Profile, pCharacter.Profile.ManipulationTest(pDiff, true, pModifiers), pCharacter == PlayerCharacter);
        }
        #endregion
    }
}
