using SELVILIN.Graph;
using SELVILIN.Story;
using UnityEngine.StandIn;
using UnityEngine;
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
	}
}
