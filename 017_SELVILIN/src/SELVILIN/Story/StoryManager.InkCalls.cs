/*
 * Turns calls that pass characters, difficulties and body parts as strings into typed game calls.
 * Each method resolves a character from its string with GetCharacterFromListValue, converts enum
 * names with Enum.Parse, and forwards to a test, damage, clue or item method. Methods that add
 * clues or items do not act at once: they wrap the work in a closure and enqueue it on
 * _queuedFuncs. Queries such as PlayerHaveClue run immediately and return their answer typed as
 * object. A localization formatter at the end asks the StoryManager singleton whether the TV
 * distinction applies to the current line.
 */
using System;
using UnityEngine;
using SELVILIN.OWH;

namespace SELVILIN.Story
{
	public partial class StoryManager : MonoBehaviour
	{
		#region METHODS

		/// <summary>
		/// Takes an acting character, one assisting character and a difficulty name, and runs the
		/// persuasion simple test; the assist is wrapped in an array of exactly one element, so one
		/// assist string always yields one assist entry.
		/// </summary>
		private void PersuasionTest(string lCharacter, string lAssist, string lDifficulty)
		{
			// Enum.Parse here is case-sensitive: a difficulty string that matches no member name
			// throws ArgumentException, while a numeric string such as "2" is accepted and cast
			// even if no member has that value.
			PersuasionSimpleTest(GetCharacterFromListValue(lCharacter), new OWHCharacter[] { GetCharacterFromListValue(lAssist) },
				(RPG.BaseTest.Difficulty)Enum.Parse(typeof(RPG.BaseTest.Difficulty), lDifficulty)
				);
		}

		/// <summary>
		/// The same three-string pattern as PersuasionTest, forwarding to the metabolism simple
		/// test; the skill tests down to StealthTest differ only in the method they call.
		/// </summary>
		private void MetabolismTest(string lCharacter, string lAssist, string lDifficulty)
		{
			MetabolismSimpleTest(GetCharacterFromListValue(lCharacter), new OWHCharacter[] { GetCharacterFromListValue(lAssist) },
				(RPG.BaseTest.Difficulty)Enum.Parse(typeof(RPG.BaseTest.Difficulty), lDifficulty)
				);
		}

		private void IntimidationTest(string lCharacter, string lAssist, string lDifficulty)
		{
			IntimidationSimpleTest(GetCharacterFromListValue(lCharacter), new OWHCharacter[] { GetCharacterFromListValue(lAssist) },
				(RPG.BaseTest.Difficulty)Enum.Parse(typeof(RPG.BaseTest.Difficulty), lDifficulty)
				);
		}

		private void CommandmentTest(string lCharacter, string lAssist, string lDifficulty)
		{
			CommandmentSimpleTest(GetCharacterFromListValue(lCharacter), new OWHCharacter[] { GetCharacterFromListValue(lAssist) },
				(RPG.BaseTest.Difficulty)Enum.Parse(typeof(RPG.BaseTest.Difficulty), lDifficulty)
				);
		}

		private void ConjurationTest(string lCharacter, string lAssist, string lDifficulty)
		{
			ConjurationSimpleTest(GetCharacterFromListValue(lCharacter), new OWHCharacter[] { GetCharacterFromListValue(lAssist) },
				(RPG.BaseTest.Difficulty)Enum.Parse(typeof(RPG.BaseTest.Difficulty), lDifficulty)
				);
		}

		private void ManipulationTest(string lCharacter, string lAssist, string lDifficulty)
		{
			ManipulationSimpleTest(GetCharacterFromListValue(lCharacter), new OWHCharacter[] { GetCharacterFromListValue(lAssist) },
				(RPG.BaseTest.Difficulty)Enum.Parse(typeof(RPG.BaseTest.Difficulty), lDifficulty)
				);
		}

		private void OccultismTest(string lCharacter, string lAssist, string lDifficulty)
		{
			OccultismSimpleTest(GetCharacterFromListValue(lCharacter), new OWHCharacter[] { GetCharacterFromListValue(lAssist) },
				(RPG.BaseTest.Difficulty)Enum.Parse(typeof(RPG.BaseTest.Difficulty), lDifficulty)
				);
		}

		private void InvestigationTest(string lCharacter, string lAssist, string lDifficulty)
		{
			InvestigationSimpleTest(GetCharacterFromListValue(lCharacter), new OWHCharacter[] { GetCharacterFromListValue(lAssist) },
				(RPG.BaseTest.Difficulty)Enum.Parse(typeof(RPG.BaseTest.Difficulty), lDifficulty)
				);
		}

		private void AcrobaticsTest(string lCharacter, string lAssist, string lDifficulty)
		{
			AcrobaticsSimpleTest(GetCharacterFromListValue(lCharacter), new OWHCharacter[] { GetCharacterFromListValue(lAssist) },
				(RPG.BaseTest.Difficulty)Enum.Parse(typeof(RPG.BaseTest.Difficulty), lDifficulty)
				);
		}

		private void MentalResilienceTest(string lCharacter, string lAssist, string lDifficulty)
		{
			MentalResilienceSimpleTest(GetCharacterFromListValue(lCharacter), new OWHCharacter[] { GetCharacterFromListValue(lAssist) },
				(RPG.BaseTest.Difficulty)Enum.Parse(typeof(RPG.BaseTest.Difficulty), lDifficulty)
				);
		}

		private void PerceptionTest(string lCharacter, string lAssist, string lDifficulty)
		{
			PerceptionSimpleTest(GetCharacterFromListValue(lCharacter), new OWHCharacter[] { GetCharacterFromListValue(lAssist) },
				(RPG.BaseTest.Difficulty)Enum.Parse(typeof(RPG.BaseTest.Difficulty), lDifficulty)
				);
		}

		private void StealthTest(string lCharacter, string lAssist, string lDifficulty)
		{
			StealthSimpleTest(GetCharacterFromListValue(lCharacter), new OWHCharacter[] { GetCharacterFromListValue(lAssist) },
				(RPG.BaseTest.Difficulty)Enum.Parse(typeof(RPG.BaseTest.Difficulty), lDifficulty)
				);
		}

		/// <summary>
		/// Returns whatever TakeDamage yields, typed as object so the caller receives a value back.
		/// </summary>
		private object ApplyDamageToCharacter(string pCharacter, int pValue)
		{
			return GetCharacterFromListValue(pCharacter).TakeDamage(pValue);
		}

		/// <summary>
		/// Differs from ApplyDamageToCharacter only in calling TakeDirectDamage.
		/// </summary>
		private object ApplyDirectDamageToCharacter(string pCharacter, int pValue)
		{
			return GetCharacterFromListValue(pCharacter).TakeDirectDamage(pValue);
		}

		private object ApplyLocalizedDamageToCharacter(string pCharacter, int pValue, string pBodyPart)
		{
			// The body part name follows the same Enum.Parse rules as difficulty names: it is
			// case-sensitive and throws ArgumentException for an unknown name.
			return GetCharacterFromListValue(pCharacter).TakeLocalizedDamage(pValue, (RPG.Rules.BodyPart)Enum.Parse(typeof(RPG.Rules.BodyPart), pBodyPart));
		}

		private void UpdateTestPreview()
		{
			// Passes null rather than a test object; what the window then shows is decided inside
			// SetTestPreview.
			_dialogWindow.SetTestPreview(null);
		}

		private void HideTestPreview()
		{
			HideNextTest();
		}

		/// <summary>
		/// Unlike the three-string tests, the two-string variants take no assist and forward to the
		/// Preview methods rather than the SimpleTest ones.
		/// </summary>
		private void MeleeTest(string lCharacter, string lDifficulty)
		{
			MeleeTestPreview(GetCharacterFromListValue(lCharacter), (RPG.BaseTest.Difficulty)Enum.Parse(typeof(RPG.BaseTest.Difficulty), lDifficulty));
		}

		private void ShootingTest(string lCharacter, string lDifficulty)
		{
			ShootingTestPreview(GetCharacterFromListValue(lCharacter), (RPG.BaseTest.Difficulty)Enum.Parse(typeof(RPG.BaseTest.Difficulty), lDifficulty));
		}

		private void StrengthTest(string lCharacter, string lDifficulty)
		{
			StrengthTestPreview(GetCharacterFromListValue(lCharacter), (RPG.BaseTest.Difficulty)Enum.Parse(typeof(RPG.BaseTest.Difficulty), lDifficulty));
		}

		private void EnduranceTest(string lCharacter, string lDifficulty)
		{
			EnduranceTestPreview(GetCharacterFromListValue(lCharacter), (RPG.BaseTest.Difficulty)Enum.Parse(typeof(RPG.BaseTest.Difficulty), lDifficulty));
		}

		private void DexterityTest(string lCharacter, string lDifficulty)
		{
			DexterityTestPreview(GetCharacterFromListValue(lCharacter), (RPG.BaseTest.Difficulty)Enum.Parse(typeof(RPG.BaseTest.Difficulty), lDifficulty));
		}

		private void AgilityTest(string lCharacter, string lDifficulty)
		{
			AgilityTestPreview(GetCharacterFromListValue(lCharacter), (RPG.BaseTest.Difficulty)Enum.Parse(typeof(RPG.BaseTest.Difficulty), lDifficulty));
		}

		private void IntelligenceTest(string lCharacter, string lDifficulty)
		{
			IntelligenceTestPreview(GetCharacterFromListValue(lCharacter), (RPG.BaseTest.Difficulty)Enum.Parse(typeof(RPG.BaseTest.Difficulty), lDifficulty));
		}

		private void CharismaTest(string lCharacter, string lDifficulty)
		{
			CharismaTestPreview(GetCharacterFromListValue(lCharacter), (RPG.BaseTest.Difficulty)Enum.Parse(typeof(RPG.BaseTest.Difficulty), lDifficulty));
		}

		private void MindTest(string lCharacter, string lDifficulty)
		{
			MindTestPreview(GetCharacterFromListValue(lCharacter), (RPG.BaseTest.Difficulty)Enum.Parse(typeof(RPG.BaseTest.Difficulty), lDifficulty));
		}

		/// <summary>
		/// Overloads the three-argument PersuasionTest by parameter count: three strings reach
		/// PersuasionSimpleTest with an assist, two strings reach PersuasionTestPreview.
		/// </summary>
		private void PersuasionTest(string lCharacter, string lDifficulty)
		{
			PersuasionTestPreview(GetCharacterFromListValue(lCharacter), (RPG.BaseTest.Difficulty)Enum.Parse(typeof(RPG.BaseTest.Difficulty), lDifficulty));
		}

		private void AddClueToPlayerInventory(string pClueGuid)
		{
			// The closure captures pClueGuid, and GetClue runs only when the queued function is
			// executed, so an unknown GUID surfaces then rather than at this call.
			_queuedFuncs.Enqueue(() =>
			{
				return _characterManager.Player.AddClue(_guidObjectReferences.GetClue(pClueGuid));
			});
		}

		private object PlayerHaveClue(string pClueGuid)
		{
			// Runs immediately rather than through the queue, so a clue whose queued AddClue has
			// not yet executed is not seen here.
			return _characterManager.Player.HaveClue(_guidObjectReferences.GetClue(pClueGuid));
		}

		private object HasSaidAboutClue(string pCharacter, string pClueGuid)
		{
			// The resolved character must be a StoryCharacter; otherwise the explicit cast throws
			// InvalidCastException. The clue is matched by its ID, not by the clue object.
			return _storyProgressionManager.NPCAskedAboutClue(((StoryCharacter)GetCharacterFromListValue(pCharacter)).CharEnum
				, _guidObjectReferences.GetClue(pClueGuid).ID);
		}

		private void AddItemToPlayerInventory(string pCharacter, string pItemGuid, int pQty)
		{
			// Deferred like AddClueToPlayerInventory; character, GUID and quantity are captured
			// now, but the lookup and the addition happen when the queued function runs.
			_queuedFuncs.Enqueue(() =>
			{
				return AddItemToInventory(pCharacter, pItemGuid, pQty);
			});
		}

		private void AddLevelItemToPlayerInventory(string pCharacter, string pItemGuid)
		{
			// The same deferral, but with no quantity argument; AddLevelItemToInventory decides
			// what is added.
			_queuedFuncs.Enqueue(() =>
			{
				return AddLevelItemToInventory(pCharacter, pItemGuid);
			});
		}

		private object PlayerHaveItem(string pCharacter, string pItemGuid)
		{
			// Checks the resolved character by the ID of the item found for the GUID, so any two
			// GUIDs that map to items sharing an ID give the same answer.
			return GetCharacterFromListValue(pCharacter).HaveItem(_guidObjectReferences.GetItem(pItemGuid).ID);
		}
		#endregion
	}


	/// <summary>
	/// Serializable SmartFormat extension that supplies the TV distinction decision to the shared
	/// base formatter; the decision itself is delegated to StoryManager.
	/// </summary>
	[Serializable, UnityEngine.Localization.DisplayName("TVDistinction Formatter")]
	public class TVDistinctionFormatter : BaseTVDistinctionFormatter
	{
		#region METHODS		

		/// <summary>
		/// Tell whether the TV distinction applies between the speaker of the current line and the receiver
		/// </summary>
		/// <param name="pFormattingInfo">Current UnityEngine.Localization.SmartFormat.Core.Extensions.IFormattingInfo from the current line SmartFormat plugin called in</param>
		/// <returns>Bool</returns>
		protected override bool UseTVDistinction(UnityEngine.Localization.SmartFormat.Core.Extensions.IFormattingInfo pFormattingInfo)
		{
			// Pairs the speaker name taken from the formatting info with ReceiverName from the
			// base class, and queries StoryManager.Instance each time a line is formatted, so the
			// result reflects story state at formatting time.
			return StoryManager.Instance.GetTVDistinction(GetSpeakerName(pFormattingInfo), ReceiverName);
		}
		#endregion
	}
}
