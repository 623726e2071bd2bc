using SELVILIN.Clues;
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
			Scene.Localization();
			var clue = ScriptableObject.CreateInstance<Clue>();
			clue.ID = 12;
			clue.Sprite = Sprite.Blank("letter");

			INotification notification = clue.DiscoverClueNotification;

			Assert.Equal(("Torn letter", "A letter torn in two."), (clue.LocalizedName, clue.LocalizedDescription));
			Assert.Equal(("Clue_Discovered", "New clue: Torn letter", clue.Sprite), (notification.NotificationKey, notification.LocalizedNotification, notification.Sprite));
			// The clue's name is read again for each notification text, in the locale then chosen.
			LocalizationSettings.SelectedLocale = LocalizationSettings.AvailableLocales.GetLocale("fr");
			Assert.Equal("Nouvel indice : Lettre déchirée", notification.LocalizedNotification);
		}
	}
}
