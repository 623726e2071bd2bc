/*
 * Turns story requests for skill and attribute checks into queued tests, and passes values between
 * C# and the Ink story held in _inkStory. Each test wrapper reads pCharacter.Profile and has it
 * build the named test from the difficulty, a fixed true flag, and optional assists and modifiers.
 * It then hands the profile, the built test and an is-player flag to QueueSimpleTest or QueueTest.
 * The conversion helpers build Ink lists from enum values and map Ink list item names back to
 * characters. ChooseChoice applies a player choice to the Ink story before ReadTags, and
 * AddNextDivert appends pending divert names to _nextDiverts.
 */
using SELVILIN.Clues;
using SELVILIN.OWH;
using SELVILIN.RPG;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SELVILIN.Story
{
    public partial class StoryManager : MonoBehaviour
    {
		#region Tests
        /// <summary>
        /// This is the assist-free simple variant: modifiers come as an array, not a List, and the
        /// Profile overload it calls takes no assists. The same shape repeats in the five simple
        /// tests below it, and a null pCharacter throws at the Profile access before anything is
        /// queued.
        /// </summary>
        public void OccultismSimpleTest(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            // The last argument is true only when pCharacter compares equal to PlayerCharacter, so
            // tests queued for any other character carry false. The test is fully built by Profile
            // before QueueSimpleTest receives it.
            QueueSimpleTest(pCharacter.Profile, pCharacter.Profile.OccultismTest(pDiff, true, pModifiers), pCharacter == PlayerCharacter);
        }

        public void InvestigationSimpleTest(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            QueueSimpleTest(pCharacter.Profile, pCharacter.Profile.InvestigationTest(pDiff, true, pModifiers), pCharacter == PlayerCharacter);
        }

        public void AcrobaticsSimpleTest(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            QueueSimpleTest(pCharacter.Profile, pCharacter.Profile.AcrobaticsTest(pDiff, true, pModifiers), pCharacter == PlayerCharacter);
        }

        public void MentalResilienceSimpleTest(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            QueueSimpleTest(pCharacter.Profile, pCharacter.Profile.MentalResilienceTest(pDiff, true, pModifiers), pCharacter == PlayerCharacter);
        }

        public void PerceptionSimpleTest(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            QueueSimpleTest(pCharacter.Profile, pCharacter.Profile.PerceptionTest(pDiff, true, pModifiers), pCharacter == PlayerCharacter);
        }

        public void StealthSimpleTest(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            QueueSimpleTest(pCharacter.Profile, pCharacter.Profile.StealthTest(pDiff, true, pModifiers), pCharacter == PlayerCharacter);
        }

        /// <summary>
        /// The full tests from here to StealthTest differ only in which Profile method builds the
        /// test, and all of them route to QueueTest rather than QueueSimpleTest. pAssists and
        /// pModifiers pass through untouched, so any null or empty handling happens outside these
        /// wrappers.
        /// </summary>
        public void StrengthTest(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            // Argument order changes between the layers: the wrapper takes assists before
            // difficulty, while the Profile method takes difficulty, the true flag, then assists
            // and modifiers.
            QueueTest(pCharacter.Profile, pCharacter.Profile.StrengthTest(pDiff, true, pAssists, pModifiers), pCharacter == PlayerCharacter);
        }

        public void EnduranceTest(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            QueueTest(pCharacter.Profile, pCharacter.Profile.EnduranceTest(pDiff, true, pAssists, pModifiers), pCharacter == PlayerCharacter);
        }
        public void DexterityTest(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            QueueTest(pCharacter.Profile, pCharacter.Profile.DexterityTest(pDiff, true, pAssists, pModifiers), pCharacter == PlayerCharacter);
        }
        public void AgilityTest(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            QueueTest(pCharacter.Profile, pCharacter.Profile.AgilityTest(pDiff, true, pAssists, pModifiers), pCharacter == PlayerCharacter);
        }
        public void IntelligenceTest(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            QueueTest(pCharacter.Profile, pCharacter.Profile.IntelligenceTest(pDiff, true, pAssists, pModifiers), pCharacter == PlayerCharacter);
        }
        public void CharismaTest(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            QueueTest(pCharacter.Profile, pCharacter.Profile.CharismaTest(pDiff, true, pAssists, pModifiers), pCharacter == PlayerCharacter);
        }
        public void MindTest(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            QueueTest(pCharacter.Profile, pCharacter.Profile.MindTest(pDiff, true, pAssists, pModifiers), pCharacter == PlayerCharacter);
        }
        public void MeleeTest(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            QueueTest(pCharacter.Profile, pCharacter.Profile.MeleeTest(pDiff, true, pAssists, pModifiers), pCharacter == PlayerCharacter);
        }
        public void ShootingTest(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            QueueTest(pCharacter.Profile, pCharacter.Profile.ShootingTest(pDiff, true, pAssists, pModifiers), pCharacter == PlayerCharacter);
        }
        public void PersuasionTest(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            QueueTest(pCharacter.Profile, pCharacter.Profile.PersuasionTest(pDiff, true, pAssists, pModifiers), pCharacter == PlayerCharacter);
        }
        public void MetabolismTest(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            QueueTest(pCharacter.Profile, pCharacter.Profile.MetabolismTest(pDiff, true, pAssists, pModifiers), pCharacter == PlayerCharacter);
        }
        public void IntimidationTest(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            QueueTest(pCharacter.Profile, pCharacter.Profile.IntimidationTest(pDiff, true, pAssists, pModifiers), pCharacter == PlayerCharacter);
        }
        public void CommandmentTest(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            QueueTest(pCharacter.Profile, pCharacter.Profile.CommandmentTest(pDiff, true, pAssists, pModifiers), pCharacter == PlayerCharacter);
        }
        public void ConjurationTest(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            QueueTest(pCharacter.Profile, pCharacter.Profile.ConjurationTest(pDiff, true, pAssists, pModifiers), pCharacter == PlayerCharacter);
        }
        public void ManipulationTest(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            QueueTest(pCharacter.Profile, pCharacter.Profile.ManipulationTest(pDiff, true, pAssists, pModifiers), pCharacter == PlayerCharacter);
        }
        /// <summary>
        /// The assisted OccultismSimpleTest further down makes the same Profile call with the same
        /// arguments. The only difference between that method and this one is whether QueueTest or
        /// QueueSimpleTest receives the built test.
        /// </summary>
        public void OccultismTest(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            QueueTest(pCharacter.Profile, pCharacter.Profile.OccultismTest(pDiff, true, pAssists, pModifiers), pCharacter == PlayerCharacter);
        }

        public void InvestigationTest(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            QueueTest(pCharacter.Profile, pCharacter.Profile.InvestigationTest(pDiff, true, pAssists, pModifiers), pCharacter == PlayerCharacter);
        }

        public void AcrobaticsTest(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            QueueTest(pCharacter.Profile, pCharacter.Profile.AcrobaticsTest(pDiff, true, pAssists, pModifiers), pCharacter == PlayerCharacter);
        }

        public void MentalResilienceTest(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            QueueTest(pCharacter.Profile, pCharacter.Profile.MentalResilienceTest(pDiff, true, pAssists, pModifiers), pCharacter == PlayerCharacter);
        }

        public void PerceptionTest(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            QueueTest(pCharacter.Profile, pCharacter.Profile.PerceptionTest(pDiff, true, pAssists, pModifiers), pCharacter == PlayerCharacter);
        }

        public void StealthTest(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            QueueTest(pCharacter.Profile, pCharacter.Profile.StealthTest(pDiff, true, pAssists, pModifiers), pCharacter == PlayerCharacter);
        }

        //SimpleTests with assists here
        public void MeleeSimpleTest(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            // Each simple test from here mirrors a full test above, with the same Profile builder
            // and arguments, but hands the result to QueueSimpleTest. Switching a call between the
            // two kinds therefore changes only the queue method.
            QueueSimpleTest(pCharacter.Profile, pCharacter.Profile.MeleeTest(pDiff, true, pAssists, pModifiers), pCharacter == PlayerCharacter);
        }
        public void ShootingSimpleTest(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            QueueSimpleTest(pCharacter.Profile, pCharacter.Profile.ShootingTest(pDiff, true, pAssists, pModifiers), pCharacter == PlayerCharacter);
        }
        public void StrengthSimpleTest(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            QueueSimpleTest(pCharacter.Profile, pCharacter.Profile.StrengthTest(pDiff, true, pAssists, pModifiers), pCharacter == PlayerCharacter);
        }
        public void EnduranceSimpleTest(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            QueueSimpleTest(pCharacter.Profile, pCharacter.Profile.EnduranceTest(pDiff, true, pAssists, pModifiers), pCharacter == PlayerCharacter);
        }
        public void DexteritySimpleTest(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            QueueSimpleTest(pCharacter.Profile, pCharacter.Profile.DexterityTest(pDiff, true, pAssists, pModifiers), pCharacter == PlayerCharacter);
        }
        public void AgilitySimpleTest(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            QueueSimpleTest(pCharacter.Profile, pCharacter.Profile.AgilityTest(pDiff, true, pAssists, pModifiers), pCharacter == PlayerCharacter);
        }
        public void IntelligenceSimpleTest(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            QueueSimpleTest(pCharacter.Profile, pCharacter.Profile.IntelligenceTest(pDiff, true, pAssists, pModifiers), pCharacter == PlayerCharacter);
        }
        public void CharismaSimpleTest(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            QueueSimpleTest(pCharacter.Profile, pCharacter.Profile.CharismaTest(pDiff, true, pAssists, pModifiers), pCharacter == PlayerCharacter);
        }
        public void MindSimpleTest(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            QueueSimpleTest(pCharacter.Profile, pCharacter.Profile.MindTest(pDiff, true, pAssists, pModifiers), pCharacter == PlayerCharacter);
        }
        public void PersuasionSimpleTest(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            QueueSimpleTest(pCharacter.Profile, pCharacter.Profile.PersuasionTest(pDiff, true, pAssists, pModifiers), pCharacter == PlayerCharacter);
        }
        public void MetabolismSimpleTest(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            QueueSimpleTest(pCharacter.Profile, pCharacter.Profile.MetabolismTest(pDiff, true, pAssists, pModifiers), pCharacter == PlayerCharacter);
        }
        public void IntimidationSimpleTest(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            QueueSimpleTest(pCharacter.Profile, pCharacter.Profile.IntimidationTest(pDiff, true, pAssists, pModifiers), pCharacter == PlayerCharacter);
        }
        public void CommandmentSimpleTest(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            QueueSimpleTest(pCharacter.Profile, pCharacter.Profile.CommandmentTest(pDiff, true, pAssists, pModifiers), pCharacter == PlayerCharacter);
        }
        public void ConjurationSimpleTest(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            QueueSimpleTest(pCharacter.Profile, pCharacter.Profile.ConjurationTest(pDiff, true, pAssists, pModifiers), pCharacter == PlayerCharacter);
        }
        public void ManipulationSimpleTest(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            QueueSimpleTest(pCharacter.Profile, pCharacter.Profile.ManipulationTest(pDiff, true, pAssists, pModifiers), pCharacter == PlayerCharacter);
        }
        /// <summary>
        /// This overload and the assist-free version near the top are told apart by argument count
        /// and the second argument. A two-argument call (character, difficulty) binds to the array
        /// version, since this one needs three. A three-argument call (character, assists or null,
        /// difficulty) binds here, since the array version's third parameter is a modifier array.
        /// </summary>
        public void OccultismSimpleTest(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            QueueSimpleTest(pCharacter.Profile, pCharacter.Profile.OccultismTest(pDiff, true, pAssists, pModifiers), pCharacter == PlayerCharacter);
        }
        public void InvestigationSimpleTest(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            QueueSimpleTest(pCharacter.Profile, pCharacter.Profile.InvestigationTest(pDiff, true, pAssists, pModifiers), pCharacter == PlayerCharacter);
        }
        public void AcrobaticsSimpleTest(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            QueueSimpleTest(pCharacter.Profile, pCharacter.Profile.AcrobaticsTest(pDiff, true, pAssists, pModifiers), pCharacter == PlayerCharacter);
        }
        public void MentalResilienceSimpleTest(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            QueueSimpleTest(pCharacter.Profile, pCharacter.Profile.MentalResilienceTest(pDiff, true, pAssists, pModifiers), pCharacter == PlayerCharacter);
        }
        public void PerceptionSimpleTest(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            QueueSimpleTest(pCharacter.Profile, pCharacter.Profile.PerceptionTest(pDiff, true, pAssists, pModifiers), pCharacter == PlayerCharacter);
        }
        public void StealthSimpleTest(OWHCharacter pCharacter, OWHCharacter[] pAssists, BaseTest.Difficulty pDiff, List<BaseTest.TestModifier> pModifiers = null)
        {
            QueueSimpleTest(pCharacter.Profile, pCharacter.Profile.StealthTest(pDiff, true, pAssists, pModifiers), pCharacter == PlayerCharacter);
        }
		#endregion

		#region Convert Data

		public void HideNextTest()
        {
        }

		/// <summary>
		/// Returns a one-item Ink list tied to _inkStory, for handing a C# enum value to the story
		/// as a LIST value.
		/// </summary>
		public Ink.Runtime.InkList CastToInkList<T>(T pEnumVal) where T : Enum
		{
			// The origin list is looked up by typeof(T).Name, which is the bare type name without
			// namespace or enclosing class. An enum nested as StoryCharacter.CharacterEnum is
			// therefore matched against an Ink LIST named CharacterEnum, so the names must agree
			// exactly.
			var retInk = new Ink.Runtime.InkList(typeof(T).Name, _inkStory);
			// ToString yields the member name, so a value named Library adds the item "Library",
			// which must exist in that Ink list with the same spelling and case. A value that is
			// not a single defined member turns into a number or a comma-joined flag list, and
			// that string does not name one item.
			retInk.AddItem(pEnumVal.ToString());
			return retInk;
		}

		/// <summary>
		/// This does the same as the single-value overload but adds every element in index order.
		/// An empty list yields an Ink list with no items, and a null list throws at the Count
		/// read.
		/// </summary>
		public Ink.Runtime.InkList CastToInkList<T>(IList<T> pEnumVal) where T : Enum
		{
			var retInk = new Ink.Runtime.InkList(typeof(T).Name, _inkStory);
			// Indexing through IList<T> lets both arrays and List<T> be passed in, and each
			// element is converted by name exactly as in the single-value overload.
			for(int i = 0;  i< pEnumVal.Count; ++i)
			{
				retInk.AddItem(pEnumVal[i].ToString());
			}
			return retInk;
		}

        /// <summary>
        /// Maps an Ink list item name back to a character. Enum.Parse is case-sensitive and throws
        /// on null or on a name that is not a CharacterEnum member. A numeric string such as "2"
        /// parses to the value 2 even when no member has that value, and that value is then passed
        /// to GetCharacter.
        /// </summary>
        public OWHCharacter GetCharacterFromListValue(string pInkListValue)
        {
			return GetCharacter(Enum.Parse<StoryCharacter.CharacterEnum>(pInkListValue));
        }
        /// <summary>
        /// Applies the player's pick to the Ink story. The choice text is read from currentChoices
        /// for the log and the path record before the index is applied, so both refer to the entry
        /// the index pointed at.
        /// </summary>
        public void ChooseChoice(int pChoiceIndex)
        {
            // An index outside currentChoices throws here, before anything is recorded or chosen,
            // so a bad index leaves both _pathsChoosen and the story untouched.
            LogManager.Story.Log("Choosed Choice: " + _inkStory.currentChoices[pChoiceIndex].text);
            // When SavePath is false, IsFirstTimeRead keeps whatever value it already had.
            if (SavePath)
            {
                // Paths are keyed by choice text, so two different choices with identical wording
                // count as the same path. IsFirstTimeRead takes the bool returned by Add, which
                // for a set is true only the first time that text is added.
                IsFirstTimeRead = _pathsChoosen.Add(_inkStory.currentChoices[pChoiceIndex].text);
            }
            // The story advances only after the choice has been logged and, if enabled, recorded.
            _inkStory.ChooseChoiceIndex(pChoiceIndex);
            // ReadTags runs after the choice is applied, so it sees the story state that follows
            // the selection.
            ReadTags();
        }

        /// <summary>
        /// Appends the divert name to _nextDiverts as given. Nothing here checks the name against
        /// the story or filters out null or repeated names.
        /// </summary>
        public void AddNextDivert(string lNextDivert)
        {
            _nextDiverts.Enqueue(lNextDivert);
        }
		#endregion
    }
}
