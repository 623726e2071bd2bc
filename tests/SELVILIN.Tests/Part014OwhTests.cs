using System.Threading.Tasks;
using SELVILIN.Clues;
using SELVILIN.OWH;
using Attribute = SELVILIN.OWH.Attribute;
using Exp = SELVILIN.RPG.SkillExpertise.Expertise;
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
		public void NeedRaisesTheBandsItFallsThroughAndKeepsTheLowestReached()
		{
			var needs = new NeedState();
			needs.Health.MaxValue = 20;
			int changes = 0, lows = 0;
			needs.Health.OnValueChange += () => changes++;
			needs.Health.OnLowState += () => lows++;

			needs.Health.Value = 11;
			Assert.Equal((FillState.Mid, 0.55f), (needs.Health.State, needs.Health.PercentValue));
			needs.Health.Value = -3;
			Assert.Equal((FillState.VeryLow, 0f, 1), (needs.Get(NeedType.health).State, needs.Health.Value, lows));
			needs.Health.Value = 15;
			needs.Health.Value = 5;
			Assert.Equal((FillState.Low, 2, 4), (needs.Health.State, lows, changes));
		}

		[Fact]
		public void PlayerFrameShowsTheNeedsOnItsGaugesOnceGivenThem()
		{
			var needs = new NeedState();
			needs.Health.MaxValue = 10;
			var (health, healthText, healthFill, _) = Gauge();
			var (moral, moralText, _, _) = Gauge();
			PlayerFrameUI frame;
			using (Engine.Loading())
				frame = Scene.Add<PlayerFrameUI>().Set("_characterFace", Scene.Add<Image>()).Set("_healthGauge", health).Set("_moralGauge", moral);

			frame.Init(needs, FULL);
			needs.Health.Value = 4;
			Assert.True(Engine.RunUntil(() => healthText.text == "4" && moralText.text == "100", 200));
			Assert.Equal(0.4f, healthFill.fillAmount, 4);
			Assert.Same(FULL, frame.CharacterSprite);
		}

		private static T Icon<T>(object pType, Sprite pIcon) where T : struct => (T)((object)new T()).Set("_type", pType).Set("_icon", pIcon);

		[Fact]
		public void SkillAndAttributeIconsAndCluesComeFromTheSceneGameData()
		{
			Sprite melee = Sprite.Blank("melee"), mind = Sprite.Blank("mind");
			Clue clue = ScriptableObject.CreateInstance<Clue>();
			GameData data = ScriptableObject.CreateInstance<GameData>().Set("_skillIcons", new[] { Icon<GameData.SkillIcon>(Skill.SkillType.Melee, melee) })
				.Set("_attributeIcons", new[] { Icon<GameData.AttributeIcon>(Attribute.AttributeType.Mind, mind) }).Set("<Clues>k__BackingField", new[] { clue });
			using (Engine.Loading())
				Scene.Add<StaticReferenceManager>().Set("_data", data);

			var attribute = new Attribute(Attribute.AttributeType.Mind, 30);
			Assert.Equal((melee, mind, null), (new Skill(Skill.SkillType.Melee, attribute, Exp.Beginner).Icon, attribute.Icon, new Skill(Skill.SkillType.Stealth, attribute, Exp.Beginner).Icon));
			Assert.Equal(new[] { clue }, StaticReferenceManager.Instance.Clues);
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
