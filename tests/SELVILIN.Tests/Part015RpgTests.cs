/*
 * Unit tests for the RPG rules and their UI screens. The small private subclasses give the
 * abstract rule types fixed names and values. Rolls feeds the dice a queued list of numbers, so a
 * rule test can fix every draw. The rule tests build tests, profiles and characters, then check
 * targets, grades, life and experience. The UI tests first wire components inside Engine.Loading
 * by writing their private fields with Set. They then drive them with Engine.Step or
 * Engine.RunUntil and read back texts, sprites and active states.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SELVILIN.RPG;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Localization.Components;
using UnityEngine.UI;
using Random = System.Random;
using UnityEngine.StandIn;
using Xunit;
using static SELVILIN.RPG.BaseTest;
using Exp = SELVILIN.RPG.SkillExpertise.Expertise;

namespace SELVILIN.Tests
{
	public class Part015RpgTests : EngineTest
	{
		/// <summary>
		/// An attribute with a fixed extra modifier; every name-like property returns the same
		/// text, so one class serves in any attribute slot.
		/// </summary>
		private class Attr : BaseAttribute
		{
			public int Mod;
			/// <summary>
			/// base(pValue) runs before Mod is assigned, so anything the base computes during
			/// construction sees a modifier of 0; this is why new Attr(50, 30) still starts with
			/// ActualValue 50.
			/// </summary>
			public Attr(int pValue, int pMod = 0) : base(pValue) { Mod = pMod; }
			/// <summary>
			/// After a later change the test expects ActualValue to be base plus Mod kept within
			/// 0..100, e.g. base 0 with Mod 30 reads 30.
			/// </summary>
			protected override int ValueModifiers => Mod;
			public override string LocalizedName => "Strength";
			public override Sprite Icon => null;
			public override string KeyName => "Strength";
			public override string LocalizedDescription => "";
		}

		private class Skill : SkillExpertise
		{
			public Skill(BaseAttribute pAttribute, Exp pExp) : base(pAttribute, pExp) { }
			public override Sprite Icon => null;
			public override string LocalizedName => "Melee";
			public override string KeyName => "Melee";
			public override string LocalizedDescription => "";
		}

		/// <summary>
		/// A profile whose damage formulas pass values through unchanged and that never dodges, so
		/// life changes only by the amounts the tests apply.
		/// </summary>
		private class Fighter : BaseProfile<Attr, Skill>
		{
			/// <summary>
			/// Null attributes and skills: the life tests touch only Hp, HpMax and the life events.
			/// </summary>
			public Fighter(int pHp, int pHpMax) : base(null, null, pHp, pHpMax) { }
			public override int Initiative => 0;
			protected override void CreateDefault() { }
			public override int ComputeMeleeDamages(int pDamages) => pDamages;
			public override int ComputeShootingDamages(int pDamages) => pDamages;
			public override int TakeDamage(int pValue) { BaseTakeDamage(pValue); return pValue; }
			public override bool TryDodge(Difficulty pDifficulty, bool pResolve, TestModifier[] pModifiers = null) => false;
			/// <summary>
			/// Exposes the protected BaseHeal so a test can try to heal past the maximum.
			/// </summary>
			public void Heal(int pValue) => BaseHeal(pValue);
		}

		private class Sec : BaseSecondaryAttribute<Attr>
		{
			public Sec(Attr pAttr) : base(pAttr) { }
			/// <summary>
			/// Integer division by ten, so an ActualValue of 40 gives 4 and 49 also gives 4.
			/// </summary>
			public override int Value => _attribute.ActualValue / 10;
		}

		/// <summary>A character with one attribute and one skill in every slot.</summary>
		private class Hero : BaseCharacterProfile<Attr, Skill, Sec>
		{
			/// <summary>
			/// All primary attributes share one Attr(40) and there are no skills; the items are
			/// split so that each IRPGArmor goes to the armour list and everything else to the
			/// equipment list.
			/// </summary>
			public Hero(int pTotalXp, params IRPGEquipement[] pItems) : base(new[] { new Attr(40) }, new Skill[0], 10, 10, 0, pTotalXp, 2, new IRPGItem[0],
				pItems.Where(i => i is not IRPGArmor).ToArray(), pItems.OfType<IRPGArmor>().ToArray()) { }
			/// <summary>
			/// The four attribute properties return the same instance, so a change to one shows in
			/// all.
			/// </summary>
			public override Attr Strength => _attributes[0];
			public override Attr Endurance => _attributes[0];
			public override Attr Dexterity => _attributes[0];
			public override Attr Agility => _attributes[0];
			public override Sec Physical { get; protected set; }
			public override Sec Resistance { get; protected set; }
			public override Skill Melee => null;
			public override Skill Shooting => null;
			public override Skill Commandment => null;
			public override Skill Stealth => null;
			/// <summary>
			/// Resistance is built from Strength once the base constructor has filled _attributes.
			/// </summary>
			protected override void InternalConstructorEnd() => Resistance = new Sec(Strength);
			protected override void CreateDefault() { }
			/// <summary>
			/// Looks in the equipment slots first and then in the armour slots; GetValueOrDefault
			/// gives null when neither holds the key, so an empty or combined-flag key returns
			/// null.
			/// </summary>
			public IRPGEquipement Worn(Rules.BodyPart pPart) => _equipments.TryGetValue(pPart, out var e) ? e : _armors.GetValueOrDefault(pPart);
		}

		private class Gear : IRPGEquipement
		{
			public Rules.BodyPart EquipableBodyPart { get; init; }
			public int Weight => 1;
		}

		private class Armor : Gear, IRPGArmor
		{
			public int ArmorPoint => 1;
			/// <summary>
			/// An armour covers exactly the body part it is equipped on.
			/// </summary>
			public Rules.BodyPart CoveredBodyParts => EquipableBodyPart;
		}

		/// <summary>A random source that gives the rolls it was handed, in order.</summary>
		private class Rolls : Random
		{
			private readonly Queue<int> _rolls;
			public Rolls(params int[] pRolls) { _rolls = new Queue<int>(pRolls); }
			/// <summary>
			/// Ignores both bounds and returns the next queued value, so a test must queue one
			/// value per draw, in the die's range; Queue.Dequeue throws InvalidOperationException
			/// once the queue is empty. Only this overload is replaced.
			/// </summary>
			public override int Next(int pMin, int pMax) => _rolls.Dequeue();
		}

		[Fact]
		public void DiceRollWithinBothLimits()
		{
			// The fixed seed makes the run repeatable; 500 and 5000 draws are what the test counts
			// on to reach both ends of each die.
			var random = new Random(7);
			int[] d10 = Enumerable.Range(0, 500).Select(_ => new Dice10(random).Roll()).ToArray();
			int[] d100 = Enumerable.Range(0, 5000).Select(_ => new Dice100(random).Roll()).ToArray();

			Assert.Equal(1, d10.Min());
			Assert.Equal(10, d10.Max());
			Assert.Equal(1, d100.Min());
			Assert.Equal(100, d100.Max());
		}

		[Fact]
		public void AttributeTestRollsUnderStatPlusDifficultyAndModifiers()
		{
			// Target 45 is 50 plus the +15 torch minus what Hard takes (20, by that sum). The
			// constructor already draws 30, which is under 45, so the test succeeds with one
			// degree.
			var test = new BaseAttributeTest<Attr>(new Attr(50), Difficulty.Hard, new[] { new TestModifier("Torch", 15) }, new Dice100(new Rolls(30, 70)));

			Assert.Equal((45, 30, true, 1), (test.TargetValue, test.ResultValue, test.Success, test.Deg));
			Assert.Equal((TestResult.Success, TestSuccesChance.Normal), (test.Result, test.SuccessChance));

			// ReRoll draws the queued 70, 25 over the target; the detailed result is VeryFail,
			// while SimpleResult folds it into plain Fail.
			test.ReRoll();
			Assert.Equal((false, TestResult.VeryFail, TestResult.Fail), (test.Success, test.Result, test.SimpleResult));
		}

		[Fact]
		public void ResultGradeFollowsTheMarginAndCriticalsComeFirst()
		{
			// The constructor takes the first roll and each of the nine ReRoll calls takes the
			// next, so ten rolls give ten grades. The first eight step down from far above the
			// attribute's 40 to far below it; 1 and 100 come last and grade as critical whatever
			// their margin.
			var test = new BaseAttributeTest<Attr>(new Attr(40), Difficulty.Normal, null, new Dice100(new Rolls(85, 62, 55, 45, 40, 25, 15, 5, 1, 100)));
			var grades = new List<TestResult> { test.Result };
			for (int i = 0; i < 9; i++) { test.ReRoll(); grades.Add(test.Result); }

			Assert.Equal(new[] { TestResult.ExtremeFail, TestResult.VeryFail, TestResult.Fail, TestResult.LowFail, TestResult.LowSuccess,
				TestResult.Success, TestResult.VerySuccess, TestResult.ExtremeSuccess, TestResult.CriticalSuccess, TestResult.CriticalFail }, grades);
		}

		[Fact]
		public void TargetStaysWithin1To99AndCriticalRollsOverrideIt()
		{
			// 90 at VeryEasy is capped at a target of 99, yet a roll of 100 still fails.
			var easy = new BaseAttributeTest<Attr>(new Attr(90), Difficulty.VeryEasy, null, new Dice100(new Rolls(100)));
			// 5 at VeryHard with -10 would fall below 1, so the target floors at 1, and a roll of
			// 1 still succeeds; the chance grades follow the capped targets.
			var hopeless = new BaseAttributeTest<Attr>(new Attr(5), Difficulty.VeryHard, new[] { new TestModifier("Dark", -10) }, new Dice100(new Rolls(1)));

			Assert.Equal((99, false, TestSuccesChance.VeryHigh), (easy.TargetValue, easy.Success, easy.SuccessChance));
			Assert.Equal((1, true, TestSuccesChance.VeryLow), (hopeless.TargetValue, hopeless.Success, hopeless.SuccessChance));
		}

		[Fact]
		public void AttributeStaysWithin0To100WithItsModifiers()
		{
			var attr = new Attr(50, 30);
			Assert.Equal((50, 50), (attr.BaseValue, attr.ActualValue));

			// Base 50 + 60 = 110 is kept at 100, and ActualValue with Mod 30 is also kept at 100.
			attr.IncreaseValue(60);
			Assert.Equal((100, 100), (attr.BaseValue, attr.ActualValue));
			// Base 100 - 150 stops at 0, while ActualValue keeps the +30 modifier and reads 30.
			attr.DecreaseValue(150);
			Assert.Equal((0, 30), (attr.BaseValue, attr.ActualValue));
		}

		[Fact]
		public void SkillValueComesFromExpertiseAndItsAttribute()
		{
			var strength = new Attr(85);
			// Distinct keeps one skill per expertise value in case two enum names share a value;
			// for strength 85 the levels give 42, 85, 95, 100, 100.
			Assert.Equal(new[] { 42, 85, 95, 100, 100 }, Enum.GetValues<Exp>().Distinct().Select(e => new Skill(strength, e).Value));
			// Stepping past either end of the expertise scale returns the same level.
			Assert.Equal((Exp.Expert, Exp.Incompetent), (SkillExpertise.GetNextExpertise(Exp.Expert), SkillExpertise.GetPreviousExpertise(Exp.Incompetent)));

			strength.DecreaseValue(45);
			var test = new BaseSkillTest<Skill>(new Skill(strength, Exp.Amateur), Difficulty.QuiteHard);
			// No dice were given and ResultValue reads 0 straight after construction.
			Assert.Equal((40, 0), (test.TargetValue, test.ResultValue));
		}

		[Fact]
		public void FighterLosesLifeAndRaisesZeroThenNegativeLife()
		{
			var fighter = new Fighter(5, 10);
			int zero = 0, negative = 0;
			fighter.OnZeroLife += () => zero++;
			fighter.OnNegativeLife += () => negative++;

			Assert.Equal(0.5f, fighter.HpPercent);
			// 5 damage lands exactly on 0 and raises OnZeroLife once. The next two hits take life
			// to -1 and -2 and raise OnNegativeLife each time, while HpPercent does not go below
			// 0.
			fighter.TakeDirectDamage(5);
			fighter.TakeDirectDamage(1);
			fighter.TakeDirectDamage(1);

			Assert.Equal((-2, 0f, 1, 2), (fighter.Hp, fighter.HpPercent, zero, negative));
		}

		[Fact]
		public void MaxLifeShiftsOrCapsLifeAndHealingStopsAtMax()
		{
			var fighter = new Fighter(8, 10);
			// Raising the maximum by 2 raises current life by 2 as well, from 8 to 10.
			fighter.HpMax = 12;
			Assert.Equal(10, fighter.Hp);
			// Lowering the maximum below current life caps life at 6.
			fighter.HpMax = 6;
			Assert.Equal(6, fighter.Hp);
			// 6 - 4 = 2, and healing 50 then stops at the maximum of 6.
			fighter.TakeDirectDamage(4);
			fighter.Heal(50);
			Assert.Equal(6, fighter.Hp);
		}

		[Fact]
		public void XpRaisesTheLevelAtEachThresholdUpToTheLastAndLevelUpSpendsIt()
		{
			// A total of 100 experience given at construction already means level 2.
			var hero = new Hero(100);
			Assert.Equal(2, hero.Level);

			hero = new Hero(0);
			// Earning 100 from 0 reaches level 2 and leaves Xp at 0.
			hero.EarnExp(100);
			Assert.Equal((2, 0), (hero.Level, hero.Xp));
			// 450 more passes the thresholds up to level 5, the last one: 150 stays in Xp even
			// though NextLevelXP is 100.
			hero.EarnExp(450);
			Assert.Equal((5, 150, 100), (hero.Level, hero.Xp, hero.NextLevelXP));

			// Raising one attribute spends 100, taking Xp from 150 to 50.
			hero.LevelUp(new[] { hero.Strength }, new Skill[0]);
			Assert.Equal(50, hero.Xp);
		}

		[Fact]
		public void EquipmentTakesTheSlotsOfItsOwnBodyPartsOnly()
		{
			// The boots are never given to the hero; only the glove and the trousers are.
			IRPGEquipement boots = new Gear { EquipableBodyPart = Rules.BodyPart.Feets }, glove = new Gear { EquipableBodyPart = Rules.BodyPart.RightHand };
			var trousers = new Armor { EquipableBodyPart = Rules.BodyPart.Legs };
			var hero = new Hero(0, glove, trousers);

			// Equipable is false for an unrelated part and true for a flag set that includes the
			// item's own part.
			Assert.Equal((false, true), (boots.Equipable(Rules.BodyPart.RightArm), boots.Equipable(Rules.BodyPart.Feets | Rules.BodyPart.Back)));
			// The combined Feets|Back key matches no slot, so Worn returns null.
			Assert.Null(hero.Worn(Rules.BodyPart.Feets | Rules.BodyPart.Back));
			// The trousers are armour, so they are found through the armour slots.
			Assert.Same(trousers, hero.Worn(Rules.BodyPart.Legs));
		}

		private static C Child<C>(Component pParent) where C : Component
		{
			// Each child gets a RectTransform at creation, as UI components expect, and is
			// parented under pParent so that GetComponentsInChildren on the parent finds it.
			C lChild = new GameObject(typeof(C).Name, typeof(RectTransform)).AddComponent<C>();
			lChild.transform.SetParent(pParent.transform);
			return lChild;
		}

		/// <summary>A frame of type F with its texts and images as children, and the RPG colours.</summary>
		private static readonly RPGData DATA = ScriptableObject.CreateInstance<RPGData>().Set("_resultColors", new RPGData.TestResultColor[0])
			.Set("_successChanceColors", new[] { new RPGData.TestSuccesChanceColor { TestSuccesChance = TestSuccesChance.Low, Color = Color.red } });

		/// <summary>
		/// Fills the frame's fields in a fixed order, making children 0 to 4 the target text, icon
		/// image, background image, localized text and coloured text. Later Child calls append
		/// after these, which is why Dice reads children 5 and 6 and the preview test reads the
		/// second TextMeshProUGUI as the coloured text.
		/// </summary>
		private static F Frame<F>() where F : RPGFrame
		{
			RectTransform lRoot = new GameObject(typeof(F).Name, typeof(RectTransform)).GetComponent<RectTransform>();
			return lRoot.gameObject.AddComponent<F>().Set("_testTarget", Child<TextMeshProUGUI>(lRoot)).Set("_testIconImg", Child<Image>(lRoot))
				.Set("_textBackgroundImg", Child<Image>(lRoot)).Set("_textWithBackground", Child<LocalizeStringEvent>(lRoot))
				.Set("_coloredTxt", Child<TextMeshProUGUI>(lRoot)).Set("_rpgData", DATA);
		}

		/// <summary>
		/// Ten blank sprites per die, one per digit, so a sprite's index is the face it shows.
		/// </summary>
		private static Sprite[] Faces(string pName) => Enumerable.Range(0, 10).Select(i => Sprite.Blank(pName + i)).ToArray();

		private static readonly Sprite[] DOZENS = Faces("d"), UNITS = Faces("u");

		/// <summary>The roll screen, hidden, with its reroll bar hidden and a roll frame prefab.</summary>
		private static RPGRollDisplayer RollScreen(out GameObject pBar)
		{
			Part001AudioTests.Audio();
			pBar = new GameObject("Reroll bar");
			// The bar starts hidden; the reroll tests wait for it to turn active as the sign that
			// a reroll is offered.
			pBar.SetActive(false);
			RPGRollDisplayer displayer;
			using (Engine.Loading())
			{
				// The displayer is expected to create its roll frames from this prefab; the dice
				// sprites are DOZENS and UNITS so that assertions can compare faces by index.
				RPGRollFrame frame = Frame<RPGRollFrame>().Set("_dozenDiceSprites", DOZENS).Set("_unitDiceSprites", UNITS).Set("_translateCurve", AnimationCurve.Linear(0, 0, 1, 1));
				// The dozen and unit images are added after Frame's five children, so they become
				// children 5 and 6.
				frame.Set("_dozenImage", Child<Image>(frame)).Set("_unitImage", Child<Image>(frame)).Set("_targetValueText", Child<LocalizeStringEvent>(frame));
				displayer = Scene.Add<RPGRollDisplayer>().Set("_reRoolBarImage", Scene.Add<Image>()).Set("_rerollParentGo", pBar).Set("_rpgRollPrefab", frame.gameObject).Set("_rpgData", DATA);
				// The screen starts inactive; DisplayTest is expected to turn it on.
				displayer.gameObject.SetActive(false);
			}
			return displayer;
		}

		/// <summary>The tens and units dice of the latest roll frame on the screen.</summary>
		private static (Image, Image) Dice(RPGRollDisplayer pScreen)
		{
			// Last picks the newest frame, so after a reroll this reads the second roll's dice.
			Transform lFrame = pScreen.GetComponentsInChildren<RPGRollFrame>().Last().transform;
			return (lFrame.GetChild(5).GetComponent<Image>(), lFrame.GetChild(6).GetComponent<Image>());
		}

		[Fact]
		public void FailedRollOffersARerollThatRollsAgainAndSpendsOneReroll()
		{
			RPGRollDisplayer displayer = RollScreen(out GameObject bar);
			var hero = new Hero(0);
			// 62 fails against Attr(50) at Normal and is drawn at construction; 30 is the reroll.
			var test = new BaseAttributeTest<Attr>(new Attr(50), Difficulty.Normal, null, new Dice100(new Rolls(62, 30)));

			// The task ends only after the frames are gone, while the screen turns active at once.
			Task roll = displayer.DisplayTest(hero, test);
			Assert.True(displayer.gameObject.activeSelf);
			// Waits up to 500 steps for the failed roll to show the reroll bar.
			Assert.True(Engine.RunUntil(() => bar.activeSelf, 500));
			displayer.OnRerollBtnClick();
			// The click should add a second frame within 10 steps; its dice are read before the
			// task ends and the frames are removed.
			Assert.True(Engine.RunUntil(() => displayer.GetComponentsInChildren<RPGRollFrame>().Length == 2, 10));
			var (dozen, unit) = Dice(displayer);
			Assert.True(Engine.RunUntil(() => roll.IsCompleted, 1000));

			Assert.Equal((30, true, 1), (test.ResultValue, test.Success, hero.ReRollNumber));
			// 30 shows tens face 3 and units face 0.
			Assert.Equal((DOZENS[3], UNITS[0]), (dozen.sprite, unit.sprite));
			// The count includes inactive children, so it checks that the frames are gone and not
			// only hidden.
			Assert.Equal((false, false, 0), (bar.activeSelf, displayer.gameObject.activeSelf, displayer.GetComponentsInChildren<RPGRollFrame>(true).Length));
		}

		[Fact]
		public void WithoutRerollsLeftAFailedRollEndsAtOnceAndAHundredShowsDoubleZero()
		{
			RPGRollDisplayer displayer = RollScreen(out GameObject bar);
			var hero = new Hero(0);
			// Construction draws 1, and the two hero.ReRoll calls draw 1 and then 100, spending
			// the hero's rerolls before the screen opens.
			var test = new BaseAttributeTest<Attr>(new Attr(50), Difficulty.Normal, null, new Dice100(new Rolls(1, 1, 100)));
			hero.ReRoll(test);
			hero.ReRoll(test);

			Task roll = displayer.DisplayTest(hero, test);
			var (dozen, unit) = Dice(displayer);
			// Either outcome stops the wait; the next assert then requires that the task is the
			// one that ended.
			Assert.True(Engine.RunUntil(() => bar.activeSelf || roll.IsCompleted, 500));
			// 100 is shown with both dice on face 0.
			Assert.Equal((true, TestResult.CriticalFail, DOZENS[0], UNITS[0]), (roll.IsCompleted, test.Result, dozen.sprite, unit.sprite));
		}

		[Fact]
		public void PreviewCardShowsTheChanceAndSplitsBonusesFromMaluses()
		{
			Scene.Localization();
			Part001AudioTests.Audio();
			RPGTestPreview preview;
			RPGTestPreviewFrame card;
			RectTransform second, bonus, malus, trigger = Scene.Add<RectTransform>();
			LocalizeStringEvent bonusText, malusText;
			using (Engine.Loading())
			{
				card = Frame<RPGTestPreviewFrame>();
				// The bonus and malus strings are children 5 and 6, after the five that Frame
				// adds.
				card.Set("_bonusLocalizeString", bonusText = Child<LocalizeStringEvent>(card)).Set("_malusLocalizeString", malusText = Child<LocalizeStringEvent>(card));
				RPGModifierDisplay row = Scene.Add<RPGModifierDisplay>();
				row.Set("_valueTxt", Child<TextMeshProUGUI>(row)).Set("_ReasonTxt", Child<TextMeshProUGUI>(row));
				// The second card is expected to move to (0, 50, 0) at scale 2 over 0.5 s and to
				// return to scale 1 when the preview closes.
				preview = new GameObject("Preview", typeof(RectTransform)).AddComponent<RPGTestPreview>().Set("_rpgFrame", card).Set("_modifierPrefab", row.gameObject).Set("_secondCardTransform", second = Scene.Add<RectTransform>())
					.Set("_bonusModifierParent", bonus = Scene.Add<RectTransform>()).Set("_malusModifierParent", malus = Scene.Add<RectTransform>())
					.Set("_secondCardPositionAndScale", new RPGTestPreview.PositionAndScaleTranslation { Position = Vector3.up * 50, Scale = Vector3.one * 2, Duration = 0.5f });
			}

			// Target 40 + 15 - 20 for Hard gives 35; the 0 modifier changes nothing.
			preview.DisplayTest(new BaseAttributeTest<Attr>(new Attr(40), Difficulty.Hard, new[] { new TestModifier("ModifierAssist_Bob", 15), new TestModifier("Nothing", 0) }), trigger);
			Engine.Step(40);

			// 35% falls in the Low chance band, the only colour DATA defines, so the text is red.
			Assert.Equal(("35%", Color.red), (card.GetComponentsInChildren<TextMeshProUGUI>()[1].text, card.GetComponentsInChildren<TextMeshProUGUI>()[1].color));
			// Bonuses and maluses are summed into short arguments: +15 from the assist and -20
			// from the difficulty.
			Assert.Equal(new object[] { (short)15, (short)-20 }, new[] { bonusText, malusText }.Select(e => e.StringReference.Arguments[0]));
			Assert.Equal(new[] { "+15", "-20" }, new[] { bonus, malus }.Select(p => p.GetComponentInChildren<TextMeshProUGUI>().text));
			Assert.Equal((Vector3.up * 50, Vector3.one * 2), (second.localPosition, second.localScale));

			// A pointer leaving to a point far outside closes the preview, deactivates its
			// modifier rows and resets the card scale.
			preview.OnPointerExit(new PointerEventData(null) { position = new Vector2(-500, -500) });
			Assert.Equal((false, false, Vector3.one), (preview.gameObject.activeSelf, bonus.GetChild(0).gameObject.activeSelf, second.localScale));
		}

		[Fact]
		public void SecondaryAttributeRowMovesToTheContainerOfItsCondition()
		{
			RPGSecondaryAttributeLayout row;
			Transform yes, no;
			using (Engine.Loading())
			{
				yes = new GameObject("yes").transform;
				no = new GameObject("no").transform;
				row = Scene.Add<RPGSecondaryAttributeLayout>().Set("_containerConditionTrue", yes).Set("_containerConditionFalse", no)
					.Set("_textValue", Scene.Add<TextMeshProUGUI>()).Set("_initialColor", Color.white);
			}

			// true moves the row under the true container and activates that container while
			// deactivating the other; false does the reverse.
			row.ReParent(true);
			Assert.Equal((yes, true, false), (row.transform.parent, yes.gameObject.activeSelf, no.gameObject.activeSelf));
			row.ReParent(false);
			Assert.Equal((no, false, true), (row.transform.parent, yes.gameObject.activeSelf, no.gameObject.activeSelf));
		}

		[Fact]
		public void ModifierRowShowsSignedColouredValueAndLocalizedReason()
		{
			Scene.Localization();
			TextMeshProUGUI value, reason;
			RPGModifierDisplay row;
			using (Engine.Loading())
				row = Scene.Add<RPGModifierDisplay>().Set("_valueTxt", value = Scene.Add<TextMeshProUGUI>()).Set("_ReasonTxt", reason = Scene.Add<TextMeshProUGUI>());

			// A positive value gets a plus sign and green, and the reason key is localized, so
			// ModifierAssist_Bob reads Help from Bob.
			row.SetModifier(new TestModifier("ModifierAssist_Bob", 15));
			Assert.Equal(("+15", Color.green, "Help from Bob"), (value.text, value.color, reason.text));
			row.SetModifier(new TestModifier("ModifierDifficulty", -10));
			Assert.Equal(("-10", Color.red, "Difficulty"), (value.text, value.color, reason.text));
			// Zero counts as non-negative: +0 in green.
			row.SetModifier(new TestModifier("ModifierDifficulty", 0));
			Assert.Equal(("+0", Color.green), (value.text, value.color));
		}

		[Fact]
		public void FightUIWritesLocalizedConsoleLinesAndAnnouncesTheRound()
		{
			Scene.Localization();
			var line = Scene.Add<TextMeshProUGUI>("Line");
			line.gameObject.SetActive(false);
			Transform console = new GameObject("Console").transform;
			TextMeshProUGUI counter = Scene.Add<TextMeshProUGUI>("Counter");
			counter.gameObject.SetActive(false);
			BaseFightUI ui;
			using (Engine.Loading())
				ui = Scene.Add<BaseFightUI>().Set("_consoleTextPrefab", line.gameObject).Set("_consoleTextParent", console).Set("_roundCounter", counter);

			// Each Write call adds one localized line under the console, in call order.
			ui.WriteNewRound(2);
			ui.WriteAttackChoosen("Ana", "the wolf");
			Assert.Equal(new[] { "Round 2", "Ana attacks the wolf" }, console.GetComponentsInChildren<TextMeshProUGUI>().Select(t => t.text));

			// The counter shows, slides 100 down while fading over 2 s, then hides back at its place, opaque again.
			Task round = ui.DisplayNewRound(3);
			// After 50 steps the counter shows the new round and has moved between 40 and 60 units
			// down from y 0.
			Engine.Step(50);
			Assert.Equal((true, "Round 3"), (counter.gameObject.activeSelf, counter.text));
			Assert.InRange(counter.transform.position.y, -60f, -40f);
			Assert.True(Engine.RunUntil(() => round.IsCompleted, 60));
			Assert.Equal((false, Vector3.zero, 1f), (counter.gameObject.activeSelf, counter.transform.position, counter.color.a));
		}
	}
}
