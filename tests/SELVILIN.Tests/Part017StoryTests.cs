using SELVILIN.Graph;
using SELVILIN.Story;
using UnityEngine.StandIn;
using System.Collections.Generic;
using UnityEngine;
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
	}
}
