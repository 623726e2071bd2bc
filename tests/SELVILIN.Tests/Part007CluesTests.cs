/*
 * Tests clue data. One test covers a Clue's localized name, description and discovery
 * notification. The others cover NPCCluesReaction, which maps an NPC and a clue ID to an ink
 * divert and remembers which clues each NPC was asked about. Reaction builds a reaction from a
 * single NPC's list of clue IDs, filling read-only properties through their backing fields.
 */
using SELVILIN.Clues;
using SELVILIN.Story;
using UnityEngine;
using UnityEngine.Localization.Settings;
using Xunit;

namespace SELVILIN.Tests
{
	public class Part007CluesTests : EngineTest
	{
		[Fact]
		public void ClueGivesItsLocalizedTextsAndADiscoveryNotification()
		{
			// Sets up the localization that the texts below are read from; the expected strings
			// are those for clue ID 12.
			Scene.Localization();
			var clue = ScriptableObject.CreateInstance<Clue>();
			clue.ID = 12;
			clue.Sprite = Sprite.Blank("letter");

			// The notification is taken once here and read again after the locale change below.
			INotification notification = clue.DiscoverClueNotification;

			Assert.Equal(("Torn letter", "A letter torn in two."), (clue.LocalizedName, clue.LocalizedDescription));
			Assert.Equal(("Clue_Discovered", "New clue: Torn letter", clue.Sprite), (notification.NotificationKey, notification.LocalizedNotification, notification.Sprite));
			// The clue's name is read again for each notification text, in the locale then chosen.
			LocalizationSettings.SelectedLocale = LocalizationSettings.AvailableLocales.GetLocale("fr");
			Assert.Equal("Nouvel indice : Lettre déchirée", notification.LocalizedNotification);
		}

		static NPCCluesReaction Reaction(StoryCharacter.CharacterEnum pCharacter, params uint[] pClueIds)
		{
			Clue[] clues = System.Array.ConvertAll(pClueIds, id => { Clue clue = ScriptableObject.CreateInstance<Clue>(); clue.ID = id; return clue; });
			NPCClues npc = new NPCClues().Set("<Character>k__BackingField", pCharacter).Set("<CluesRelated>k__BackingField", clues);
			// One NPC entry is set into CluesForNPC, so any other character has no entry.
			return new NPCCluesReaction().Set("CluesForNPC", new[] { npc });
		}

		[Fact]
		public void AskingAnNpcAboutAClueGivesTheInkDivertAndIsRemembered()
		{
			NPCCluesReaction reaction = Reaction(StoryCharacter.CharacterEnum.Margaret, 3, 12);

			// A clue counts as asked only after its divert has been requested.
			Assert.False(reaction.NPCAskedAboutClue(StoryCharacter.CharacterEnum.Margaret, 12));
			// The divert is built from the NPC name, then _Present.Clue_, then the clue ID.
			Assert.Equal("Margaret_Present.Clue_12", reaction.NPCGetClueDivert(StoryCharacter.CharacterEnum.Margaret, 12));
			Assert.True(reaction.NPCAskedAboutClue(StoryCharacter.CharacterEnum.Margaret, 12));
		}

		[Fact]
		public void AClueTheNpcDoesNotKnowDivertsToUnknownAndAnNpcWithoutCluesToNothing()
		{
			NPCCluesReaction reaction = Reaction(StoryCharacter.CharacterEnum.Margaret, 12);

			// A clue ID outside the NPC's list gives the Unknown divert, and that ask is still
			// remembered.
			Assert.Equal("Margaret_Present.Clue_Unknown", reaction.NPCGetClueDivert(StoryCharacter.CharacterEnum.Margaret, 7));
			Assert.True(reaction.NPCAskedAboutClue(StoryCharacter.CharacterEnum.Margaret, 7));

			Assert.Null(reaction.NPCGetClueDivert(StoryCharacter.CharacterEnum.Albert, 12));
			Assert.False(reaction.NPCAskedAboutClue(StoryCharacter.CharacterEnum.Albert, 12));
			// Both calls for Albert, who has no entry, log the same error, so two are expected.
			Assert.Equal(2, Logs.FindAll(l => l.type == LogType.Error && l.text.Contains("There is no character found for Albert")).Count);
		}
	}
}
