using System.Collections.Generic;
using SELVILIN.UI;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace SELVILIN.Tests
{
	public class Part001TutorialTests : EngineTest
	{
		[Fact]
		public void TutorialCollectionFindsEntriesByIdWithTheirKeys()
		{
			var entry = ScriptableObject.CreateInstance<TutorialEntry>().Set("_id", 5).Set("_pages", 2).Set("_sprites", new[] { Sprite.Blank("page0") });
			var tutorials = ScriptableObject.CreateInstance<TutorialCollection>().Set("_tutorialEntries", new List<TutorialEntry> { entry });

			Assert.Same(entry, tutorials.GetById(5));
			Assert.Null(tutorials.GetById(6));
			Assert.Equal(("5_Title", "5_Dsc_2"), (entry.LocalizedName, entry.GetPageDescription(2)));
			Assert.Equal(("page0", null), (entry.GetSprite(0).name, entry.GetSprite(1)));
		}

		[Fact]
		public void DialogBubbleFitsLongLinesAndShowsTalkOrThought()
		{
			Sprite talk = Sprite.Blank("talk"), think = Sprite.Blank("think");
			Image image;
			ContentSizeFitter fitter;
			DialogBubble bubble;
			using (Engine.Loading())
				bubble = Scene.Add<DialogBubble>().Set("_text", Scene.Add<TextMeshProUGUI>()).Set("_image", image = Scene.Add<Image>())
					.Set("_contentSizeFitter", fitter = Scene.Add<ContentSizeFitter>()).Set("_talkSprite", talk).Set("_thinkSprite", think);

			bubble.SetText("Hello");
			Assert.Equal(("Hello", ContentSizeFitter.FitMode.MinSize, talk), (bubble.Text, fitter.horizontalFit, image.sprite));
			bubble.SetText("I wonder who left this door open.", false);
			Assert.Equal((ContentSizeFitter.FitMode.PreferredSize, think), (fitter.horizontalFit, image.sprite));
		}
	}
}
