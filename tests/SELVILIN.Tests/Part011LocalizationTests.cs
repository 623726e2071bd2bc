/*
 * Switches to the French locale and expects the "Lantern" entry shaped by its metadata: a feminine
 * article for one, a plural for three, and a feminine pronoun in its description.
 */
using UnityEngine.Localization.Settings;
using Xunit;

namespace SELVILIN.Tests
{
	public class Part011LocalizationTests : EngineTest
	{
		[Fact]
		public void EntryGenderAndPersonMetadataShapeTheText()
		{
			LocalizationSettings.SelectedLocale = LocalizationSettings.AvailableLocales.GetLocale("fr");

			Assert.Equal("une lanterne", LocalizationSettings.StringDatabase.GetLocalizedString("Item", "Lantern", 1));
			Assert.Equal("3 lanternes", LocalizationSettings.StringDatabase.GetLocalizedString("Item", "Lantern", 3));
			Assert.Equal("Elle est encore chaude.", LocalizationSettings.StringDatabase.GetLocalizedString("Item", "Lantern_Dsc"));
		}
	}
}
