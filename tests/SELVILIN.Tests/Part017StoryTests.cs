using SELVILIN.Graph;
using SELVILIN.Story;
using UnityEngine.StandIn;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

namespace SELVILIN.Tests
{
	public class Part017StoryTests : EngineTest
	{
		[Fact]
		public void StoryFunctionNodeLeavesByItsOneOutput()
		{
			var output = new PortData(new PortData.PortInfo("Out", "p1"), new[] { new PortData.ConnectedPortInfo("n2", "p2") });
			var node = new StoryFunctionNodeData("n1", new[] { "in" }, "HaveItem", Vector2.zero, output, "HaveItem", true, IValuable.ValuableType.Bool);

			Assert.Equal(new[] { output }, node.PortsData);
			Assert.Equal(("HaveItem", true, IValuable.ValuableType.Bool, true), (node.SelectedFunctionName, node.IsInline, node.ReturnType, output.Connected));
		}

		[Fact]
		public void NarratorTakesItsLocalizedNameOnceLocalizationIsReady()
		{
			var narrator = Scene.Add<Narrator>();
			Engine.Step(3);
			Assert.Null(narrator.Name);

			Scene.Localization();
			Engine.Step();
			Assert.Equal(("Narrator", "Narrator", null), (narrator.Name, narrator.SpeakerName, narrator.Face));
		}

		[Fact]
		public void DialogHistoryTakesOldLinesScrollsToTheNewestAndOpensOnItsButton()
		{
			var content = (RectTransform)new GameObject("Content", typeof(RectTransform)).transform;
			var bar = Scene.Add<Scrollbar>();
			bar.value = 1;
			var history = Scene.Add<DialogHistory>().Set("_content", content).Set("_button", Scene.Add<Button>()).Set("_scrollBar", bar);
			var line = new GameObject("Line_Txt", typeof(RectTransform));

			history.AddContent(line.transform);
			Assert.Same(content, line.transform.parent);
			Assert.True(Engine.RunUntil(() => bar.value == 0, 200));

			history.OnHistoryBtnClick();
			Assert.False(history.gameObject.activeSelf);
			history.OnHistoryBtnClick();
			Assert.True(history.gameObject.activeSelf);
		}

		[Fact]
		public void DialogHistoryClearedTwicePoolsEachLineOnce()
		{
			var content = (RectTransform)new GameObject("Content", typeof(RectTransform)).transform;
			var history = Scene.Add<DialogHistory>().Set("_content", content).Set("_scrollBar", Scene.Add<Scrollbar>());
			history.AddContent(new GameObject("Line_Txt", typeof(RectTransform)).transform, new GameObject("Other", typeof(RectTransform)).transform);
			var pool = new Queue<GameObject>();

			history.ClearText("Line_Txt", pool);
			history.ClearText("Line_Txt", pool);

			Assert.Single(pool);
			Assert.False(pool.Peek().activeSelf);
		}

		static (ChangeSceneTransition, Image, TextMeshProUGUI) Transition(List<bool> pTriggers)
		{
			Part001AudioTests.Audio();
			var (lBlack, lText) = (Scene.Add<Image>(), Scene.Add<TextMeshProUGUI>());
			ChangeSceneTransition lTransition;
			using (Engine.Loading())
				lTransition = Scene.Add<ChangeSceneTransition>().Set("_blackFadeTime", 0.1f).Set("_blackFadeIteration", 5).Set("_textFadeTime", 0.1f)
					.Set("_textFadeIteration", 5).Set("_readTime", 0.2f).Set("_text", lText).Set("_blackImage", lBlack);
			lTransition.ActiveTrigger += pTriggers.Add;
			return (lTransition, lBlack, lText);
		}

		[Fact]
		public void SceneTransitionCoversTheScreenShowsItsCaptionThenGoesAway()
		{
			var events = Scene.Add<EventSystem>();
			var triggers = new List<bool>();
			var (transition, black, text) = Transition(triggers);

			var show = transition.Show("Chapter 1");
			Assert.True(transition.gameObject.activeSelf);
			Assert.False(events.enabled);
			Assert.True(Engine.RunUntil(() => transition.HidedScreen, 100));
			Assert.Equal(1f, black.color.a);

			Assert.True(Engine.RunUntil(() => show.IsCompleted, 200));
			Assert.Equal((false, true, 0f, "Chapter 1"), (transition.gameObject.activeSelf, events.enabled, black.color.a, text.text));
			Assert.Equal(new[] { true, false }, triggers);
		}

		[Fact]
		public void CancelledTransitionStaysBlackUntilSomeoneSeesTheScreenHidden()
		{
			var (transition, black, _) = Transition(new List<bool>());
			var show = transition.Show("Chapter 1", true);
			Engine.Step(2);

			transition.Cancel();
			Engine.Step(20);
			Assert.False(show.IsCompleted);
			Assert.Equal(1f, black.color.a);

			Assert.True(transition.HidedScreen);
			Assert.True(Engine.RunUntil(() => show.IsCompleted, 10));
			Assert.False(transition.gameObject.activeSelf);
		}

		[Fact]
		public void EndingCaptionWithoutAnEarlierTransitionWaitsForAKeyBeforeClosing()
		{
			var (transition, _, text) = Transition(new List<bool>());
			var ending = transition.TextFadeOut("The end");
			Assert.True(Engine.RunUntil(() => ending.IsCompleted, 200));
			Assert.Equal((true, 1f), (transition.gameObject.activeSelf, text.alpha));

			DeviceInput.PressAndRelease("<Keyboard>/space");
			Engine.Step();
			Assert.False(transition.gameObject.activeSelf);
		}
	}
}
