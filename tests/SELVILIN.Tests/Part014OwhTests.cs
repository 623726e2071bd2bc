using System.Threading.Tasks;
using SELVILIN.OWH;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace SELVILIN.Tests
{
	public class Part014OwhTests : EngineTest
	{
		private static readonly Sprite LOW = Sprite.Blank("low"), MID = Sprite.Blank("mid"), FULL = Sprite.Blank("full");

		private static (OWHGauge, TextMeshProUGUI, Image, Image) Gauge()
		{
			TextMeshProUGUI text = Scene.Add<TextMeshProUGUI>();
			text.text = "3";
			Image fill = Scene.Add<Image>(), background = Scene.Add<Image>();
			fill.fillAmount = 0.3f;
			OWHGauge gauge;
			using (Engine.Loading())
				gauge = Scene.Add<OWHGauge>().Set("_text", text).Set("_fillImg", fill).Set("_backgroundImage", background)
					.Set("_states", new[] { new OWHGauge.GaugeState { threshold = 0.2f, background = LOW }, new OWHGauge.GaugeState { threshold = 1f, background = FULL },
						new OWHGauge.GaugeState { threshold = 0.5f, background = MID } });
			return (gauge, text, fill, background);
		}

		[Fact]
		public void GaugeCountsToTheNewValueFillsAndTakesTheBackgroundOfItsLevel()
		{
			var (gauge, text, fill, background) = Gauge();

			Task update = gauge.UpdateValue(6, 0.6f);
			Assert.Same(MID, background.sprite);
			Engine.Step(18);
			Assert.Equal("4", text.text);
			Assert.InRange(fill.fillAmount, 0.35f, 0.55f);
			Assert.True(Engine.RunUntil(() => update.IsCompleted, 40));
			Assert.Equal(("6", 0.6f), (text.text, fill.fillAmount));
		}

		[Fact]
		public void NewValueCompletesTheRunningOneAndLowValuesTakeTheLowestBackground()
		{
			var (gauge, text, fill, background) = Gauge();
			Task first = gauge.UpdateValue(6, 0.6f);
			Engine.Step(5);

			Task second = gauge.UpdateValue(2, 0.1f);
			Engine.Step();
			// The running fill jumps to its end, and the new one starts from there.
			Assert.Equal((true, 0.6f), (first.IsCompleted, fill.fillAmount));
			Assert.Same(LOW, background.sprite);
			Assert.True(Engine.RunUntil(() => second.IsCompleted, 60));
			Assert.Equal("2", text.text);
			Assert.Equal(0.1f, fill.fillAmount, 4);
		}
	}
}
