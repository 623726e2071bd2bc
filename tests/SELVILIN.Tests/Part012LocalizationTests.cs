/*
 * Checks the localization layer in an engine test scene: LocalizationManager lookups by table and
 * key, substitution of character variables, pronoun choice and the audio parameters of smart
 * entries, then the TMP locale picker and the localized dropdown and text components. Each test
 * first sets up Scene.Localization() or a component that reads it. SelectLocale is the only way a
 * test changes language partway through. The assertions expect the localized components to refresh
 * their text on that switch without another engine step.
 */
using System.Linq;
using SELVILIN.Extensions;
using SELVILIN.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.StandIn;
using Xunit;

namespace SELVILIN.Tests
{
	public class Part012LocalizationTests : EngineTest
	{
		/// <summary>
		/// Finds the locale by its code among the available locales and makes it the selected one.
		/// The tests start in English and switch with "fr".
		/// </summary>
		private static void SelectLocale(string pCode) =>
			LocalizationSettings.SelectedLocale = LocalizationSettings.AvailableLocales.GetLocale(pCode);

		[Fact]
		public void ServiceReadsStringsPerLocaleWithCharacterVariables()
		{
			LocalizationManager manager = Scene.Localization();
			// No characters are registered yet, so a plain UI key returns its English text.
			Assert.Equal("The investigation begins", manager.UI("StartTransition"));

			// Each character is registered with a name and a gender. The "her" in the expected
			// welcome text agrees with Alice's Female gender.
			LocalizationManager.UpdateCharacterLocalization("Player", "Alice", Gender.Female);
			LocalizationManager.UpdateCharacterLocalization("Ally", "Bob", Gender.Male);
			// Actor values hold a name, a gender and a count. A count of 2 with Female gives the
			// plural feminine agreement "sont arrivées" checked in French below.
			LocalizationManager.UpdateActorLocalization("Alice & Bob", Gender.Female, 2);
			Assert.Equal("Welcome Alice, Bob is waiting for her.", manager.UI("Welcome"));

			// The same keys now return French text, and the character variables registered above
			// still apply after the switch.
			SelectLocale("fr");
			Assert.Equal("L'enquête commence", manager.UI("StartTransition"));
			Assert.Equal("Alice & Bob sont arrivées.", manager.GetLocalizedString("UI", "ActorArrives"));
			// The nested group for "Player" holds a "Name" variable with the registered name.
			// GetSourceValue(null) reads it without a formatting context.
			Assert.Equal("Alice", LocalizationManager.CharacterNestedGroup("Player").Value["Name"].GetSourceValue(null));
		}

		[Fact]
		public void PronounsFollowPersonGenderAndNumber()
		{
			LocalizationManager manager = Scene.Localization();

			Assert.Equal("I", manager.PersonPronom(Person.First, Gender.Male, 1));
			Assert.Equal("we", manager.PersonPronom(Person.First, Gender.Male, 2));
			Assert.Equal("she", manager.PersonPronom(Person.Third, Gender.Female, 1));
			// Neutral third person singular maps to "they", not to a gendered form.
			Assert.Equal("they", manager.PersonPronom(Person.Third, Gender.Neutral, 1));
			SelectLocale("fr");
			// In French, second person plural gives "vous" even with Female gender.
			Assert.Equal("vous", manager.PersonPronom(Person.Second, Gender.Female, 2));
			Assert.Equal("elles", manager.PersonPronom(Person.Third, Gender.Female, 2));
			// A Person value outside the defined members returns null instead of throwing.
			Assert.Null(manager.PersonPronom((Person)7, Gender.Male, 1));
		}

		[Fact]
		public void SmartEntryGivesItsVoiceParameters()
		{
			Scene.Localization();
			// The entry comes straight from the "MAIN" table; only its smart flag and its
			// placeholders are inspected, not a formatted string.
			var entry = LocalizationSettings.StringDatabase.GetTableEntry("MAIN", "Intro_01").Entry;

			LocalizedSmartAudio[] parameters = LocalizationManager.GetSmartAudioParameters(entry);

			Assert.True(entry.IsSmart);
			// There is one parameter per placeholder, in the order the placeholders appear in the
			// entry.
			Assert.Equal(new[] { "Story.Characters.Ally.Name", "Story.Characters.Player.Gender", "Story.Characters.Actor.Count", "Story.Characters.Actor.Name" },
				parameters.Select(p => p.Selector));
			// The parameters are joined with "&", each written as selector:formatter. An empty
			// formatter still keeps its colon.
			Assert.Equal("Story.Characters.Ally.Name:&Story.Characters.Player.Gender:gender&Story.Characters.Actor.Count:plural&Story.Characters.Actor.Name:",
				LocalizationManager.GetSmartAudioParametersAsString(entry));
			// A parameter that is not the first carries its leading "&", matching its piece in the
			// joined string.
			Assert.Equal("&Story.Characters.Player.Gender:gender", parameters[1].AudioKeyParam);
			// An entry with no smart parameters gives an empty string, not null.
			Assert.Equal("", LocalizationManager.GetSmartAudioParametersAsString(LocalizationSettings.StringDatabase.GetTableEntry("MAIN", "Intro_02").Entry));
		}

		[Fact]
		public void LocalePickerListsNativeNamesAndSelects()
		{
			var dropdown = new GameObject("Language").AddComponent<TMP_Dropdown>();
			dropdown.gameObject.AddComponent<TMPLocaleDropdown>();
			Engine.Step();

			// After one step the picker lists each locale by its native name and selects the index
			// of the current locale.
			Assert.Equal(new[] { "English", "Français" }, dropdown.options.Select(o => o.text));
			Assert.Equal(0, dropdown.value);
			// Setting value raises the dropdown's change, which selects the matching locale
			// straight away.
			dropdown.value = 1;
			Assert.Equal("fr", LocalizationSettings.SelectedLocale.Identifier.Code);
		}

		[Fact]
		public void DropdownOptionsAreTranslatedAndFailuresShowText()
		{
			Scene.Localization();
			SelectLocale("fr");
			var dropdown = new GameObject("Mode").AddComponent<TMP_Dropdown>();
			// The options begin as raw keys; LocalizedDropDown replaces each with its translation
			// on the next step.
			dropdown.AddOptions(new System.Collections.Generic.List<string> { "PlayerMode_Examine", "PlayerMode_Talk" });
			var localized = dropdown.gameObject.AddComponent<LocalizedDropDown>();
			Engine.Step();
			Assert.Equal(new[] { "Examiner", "Parler" }, dropdown.options.Select(o => o.text));

			// There is now one key for two options. The first option is translated, the second
			// falls back to "Text", and an error is logged.
			localized.Keys = new[] { "PlayerMode_Talk" };

			Assert.Equal(new[] { "Parler", "Text" }, dropdown.options.Select(o => o.text));
			Assert.Contains(Logs, l => l.type == LogType.Error);
		}

		[Fact]
		public void TextComponentsFollowTheLocale()
		{
			Scene.Localization();
			var ui = new GameObject("Title").AddComponent<TextMeshProUGUI>();
			// LocalizedUIText uses the text already on the component as its key, whereas
			// Localized3DText is given an explicit Key.
			ui.text = "PlayerMode_Talk";
			ui.gameObject.AddComponent<LocalizedUIText>();
			var world = new GameObject("Sign").AddComponent<TextMeshPro>();
			world.gameObject.AddComponent<Localized3DText>().Key = "StartTransition";
			Engine.Step();
			Assert.Equal("Talk", ui.text);
			Assert.Equal("The investigation begins", world.text);

			SelectLocale("fr");

			Assert.Equal("Parler", ui.text);
			Assert.Equal("L'enquête commence", world.text);
		}
	}
}
