/*
 * Checks the OWH character layer from end to end. It covers Profile numbers derived from
 * CharacterProfileData, needs with their gauges and HUD frame, and NPC and player behaviour:
 * actions, emotions, dialog modes, screen effects, diary and voice. It also covers the dialog look
 * targets set by CharacterManager, the XP-spending character sheet and gauge animation. Helpers
 * build each piece as a scene would, setting private serialized fields by name inside
 * Engine.Loading() blocks. Player, PlayerData and Sheet are internal so other test classes can
 * reuse them. Timed behaviour runs through Engine.Step and Engine.RunUntil, and the step count
 * passed to RunUntil bounds each wait.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SELVILIN.AI;
using SELVILIN.Clues;
using SELVILIN.Extensions;
using SELVILIN.GGJ;
using SELVILIN.OWH;
using SELVILIN.RPG;
using SELVILIN.Story;
using Attribute = SELVILIN.OWH.Attribute;
using Exp = SELVILIN.RPG.SkillExpertise.Expertise;
using static SELVILIN.RPG.BaseTest;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Localization.Components;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace SELVILIN.Tests
{
	public class Part014OwhTests : EngineTest
	{
		/// <summary>
		/// The background sprites are distinct blanks, so Assert.Same can tell which gauge state
		/// was picked. FULL also serves as the player's face sprite.
		/// </summary>
		private static readonly Sprite LOW = Sprite.Blank("low"), MID = Sprite.Blank("mid"), FULL = Sprite.Blank("full");

		/// <summary>
		/// Builds a gauge that starts with text "3" and fill 0.3. Its states are given out of
		/// threshold order (0.2, 1, 0.5). The gauge tests below expect a 0.6 fill to take MID, at
		/// threshold 0.5. They expect a 0.1 fill, below every threshold, to take LOW, the lowest.
		/// </summary>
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

		/// <summary>
		/// Strength 40, dexterity 30 and agility 50 are fixed, with melee Amateur, shooting
		/// Untrained and stealth Expert. Endurance and mind default to 47 and 35, and a caller can
		/// override them.
		/// </summary>
		private static CharacterProfileData Data(int pEndurance = 47, int pMind = 35)
		{
			CharacterProfileData lData = ScriptableObject.CreateInstance<CharacterProfileData>();
			lData.Set("_strength", new AttributeData(Attribute.AttributeType.Strength, 40)).Set("_endurance", new AttributeData(Attribute.AttributeType.Endurance, pEndurance))
				.Set("_dexterity", new AttributeData(Attribute.AttributeType.Dexterity, 30)).Set("_agility", new AttributeData(Attribute.AttributeType.Agility, 50))
				.Set("_mind", new AttributeData(Attribute.AttributeType.Mind, pMind)).Set("_melee", new SkillData(Skill.SkillType.Melee, Exp.Amateur))
				.Set("_shooting", new SkillData(Skill.SkillType.Shooting, Exp.Untrained)).Set("_stealth", new SkillData(Skill.SkillType.Stealth, Exp.Expert));
			return lData;
		}

		[Fact]
		public void ProfileFromDataTakesItsValuesAndDerivesLifeMoralAndSecondaryAttributes()
		{
			// The second argument is the re-roll count, read back as ReRollNumber. A new profile
			// starts at level 1 with no XP.
			var profile = new Profile(Data(), 3);

			// The seven attributes give the data values in order: strength, endurance, dexterity
			// and agility, then two values of 22 that are in no data field, then mind last.
			Assert.Equal(new[] { 40, 47, 30, 50, 22, 22, 35 }, profile.Attributes.Select(a => a.ActualValue));
			// With this data, Amateur melee reads 50, Untrained shooting 15 and Expert stealth 80.
			// Perception, which the data does not set, comes out as 11.
			Assert.Equal((50, 15, 80, 11), (profile.Melee.Value, profile.Shooting.Value, profile.Stealth.Value, profile.Perception.Value));
			// Hp and Moral both start at their maximums, 12 and 10.
			Assert.Equal((12, 12, 10, 10, 4, 4), (profile.Hp, profile.HpMax, profile.Moral, profile.MoralMax, profile.Physical.Value, profile.Resistance.Value));
			Assert.Equal((3, 1, 0), (profile.ReRollNumber, profile.Level, profile.Xp));
		}

		[Fact]
		public void DefaultProfileBindsSkillsAsTheDataDoesAndStartsWithFullMoral()
		{
			// A profile built without data gives every skill 20. It starts with full moral against
			// a maximum of 9, compared with 10 for the data-built profile.
			var profile = new Profile();
			var fromData = new Profile(Data());

			Assert.All(profile.Skills, s => Assert.Equal(20, s.Value));
			// Each skill's RelatedAttribute is compared by its index in Attributes. This checks
			// that both constructors pair skills with the same attribute slots, whatever the
			// attribute values.
			Assert.Equal(fromData.Skills.Select(s => fromData.Attributes.ToList().IndexOf((Attribute)s.RelatedAttribute)),
				profile.Skills.Select(s => profile.Attributes.ToList().IndexOf((Attribute)s.RelatedAttribute)));
			Assert.Equal((10, 9, 1f), (profile.HpMax, profile.MoralMax, profile.MoralPercent));
		}

		[Fact]
		public void ResistanceAbsorbsDamageWithoutNegativeHitsAndMoralRaisesZeroThenNegative()
		{
			var profile = new Profile(Data());
			int zero = 0, negative = 0;
			profile.OnZeroMoral += () => zero++;
			profile.OnNegativeMoral += () => negative++;

			// Damage 3 is fully absorbed by Resistance 4, returning 0 with Hp unchanged. Damage 9
			// passes through as 9 - 4 = 5, leaving 12 - 5 = 7.
			Assert.Equal((0, 12), (profile.TakeDamage(3), profile.Hp));
			Assert.Equal((5, 7), (profile.TakeDamage(9), profile.Hp));
			// These two decreases raise OnZeroMoral once and OnNegativeMoral once. The increase of
			// 50 then stops at MoralMax 10.
			profile.DecreaseMoral(-10);
			profile.DecreaseMoral(-1);
			profile.IncreaseMoral(50);
			Assert.Equal((1, 1, 10), (zero, negative, profile.Moral));
		}

		[Fact]
		public void LevelUpRaisesAttributesByFiveAndSkillsByOneExpertise()
		{
			var profile = new Profile(Data());
			// 600 XP is enough for one LevelUp call to take the profile from level 1 to level 5
			// and spend all the XP.
			profile.EarnExp(600);

			// Each chosen attribute gains 5 (mind 35 → 40). Each chosen skill moves up one
			// expertise step (melee Amateur → Professional, value 50 → 60).
			profile.LevelUp(new[] { profile.Mind }, new[] { profile.Melee });
			Assert.Equal((5, 0, 40, Exp.Professional, 60), (profile.Level, profile.Xp, profile.Mind.ActualValue, profile.Melee.Exp, profile.Melee.Value));
		}

		[Fact]
		public void ProfileTestsPreviewTheirTargetAndRollOnlyWhenResolved()
		{
			var profile = new Profile(Data());

			// With false, the test only computes its target and leaves ResultValue at 0. With
			// true, it also rolls a result from 1 to 100.
			var preview = profile.PerceptionTest(Difficulty.Easy, false);
			var test = profile.MeleeTest(Difficulty.Hard, true);
			// Perception 11 on Easy gives a target of 31, and Melee 50 on Hard gives 30. In these
			// cases Easy adds 20 and Hard subtracts 20.
			Assert.Equal((31, 0), (preview.TargetValue, preview.ResultValue));
			Assert.Equal(30, test.TargetValue);
			Assert.InRange(test.ResultValue, 1, 100);
		}

		/// <summary>An NPC as a scene holds it: brain, profile data, inventory, animator and face.</summary>
		private static OWHAICharacter Npc(string pName, StoryCharacter.CharacterEnum pCharacter = StoryCharacter.CharacterEnum.None, Vector3? pControllerAt = null)
		{
			// When a position is given, the object comes from the Part006 helper with an
			// AICharacterController. Otherwise it is a bare GameObject.
			GameObject go = pControllerAt == null ? new GameObject(pName) : Part006CharacterTests.Character<AICharacterController>(pControllerAt.Value, pName).gameObject;
			using (Engine.Loading())
			{
				OWHAICharacter npc = go.AddComponent<OWHAICharacter>().Set("_charEnum", pCharacter);
				// The face gets its own SkinnedMeshRenderer so that emotion weights can be written
				// to it.
				BlendShapeWeight face = npc.gameObject.AddComponent<BlendShapeWeight>().Set("skinnedMeshRenderer", npc.gameObject.AddComponent<SkinnedMeshRenderer>());
				// Each NPC gets a brain named after it, the default profile data and its own
				// inventory parent. An Animator already on the object, as from the controller
				// helper, is reused instead of adding another.
				return npc.Set("_entity", Part002AiTests.Brain(pName)).Set("_profileData", Data())
					.Set("_inventory", new OWHInventory().Set("_itemsParent", new GameObject("Carried")))
					.Set("_animator", go.GetComponent<Animator>() ?? go.AddComponent<Animator>()).Set("_blendShapeWeight", face);
			}
		}

		[Fact]
		public void HelpersAddABonusGradedByTheirOwnChance()
		{
			OWHAICharacter hero = Npc("Hero"), bob = Npc("Bob"), ann = Npc("Ann");

			// Each helper adds a modifier named ModifierAssist_ plus its name. With Strength 40 on
			// Normal, two assists of 20 raise the target to 80.
			var test = hero.Profile.StrengthTest(Difficulty.Normal, false, new OWHCharacter[] { bob, ann });
			Assert.Equal(new[] { ("ModifierAssist_Bob", 20), ("ModifierAssist_Ann", 20) }, test.Modifiers.Select(m => (m.KeyName, m.Value)));
			Assert.Equal(80, test.TargetValue);
			// AssistBonus grades the helper's own test. Mind 19 on QuiteHard gives 5 and 30 on
			// Hard gives 10. On Easy, 40 gives 25 and 50 gives 30.
			Assert.Equal(new[] { 5, 10, 25, 30 }, new[] { (19, Difficulty.QuiteHard), (30, Difficulty.Hard), (40, Difficulty.Easy), (50, Difficulty.Easy) }
				.Select(t => hero.Profile.AssistBonus(new AttributeTest(new Attribute(Attribute.AttributeType.Mind, t.Item1), t.Item2))));
		}

		[Fact]
		public void DamageAndMoralInPlayReachTheNeedsAndTheirBands()
		{
			Part001AudioTests.Audio();
			OWHAICharacter npc = Npc("Bob");
			// Load builds the NPC's Needs, which mirror the damage and moral changes below.
			npc.Load();

			// Damage is absorbed as it is on the profile: 3 returns 0 and 9 returns 5, leaving
			// Health at 7 of 12, in the Mid band.
			Assert.Equal((0, 5), (npc.TakeDamage(3), npc.TakeDamage(9)));
			// ChangeMoral returns the signed change. Moral goes 10 - 6 = 4, which is Mid; two more
			// points leave 2 of 10, which drops to Low.
			Assert.Equal(-6, npc.ChangeMoral(-6));
			Assert.Equal((7f, FillState.Mid), (npc.Needs.Health.Value, npc.Needs.Health.State));
			Assert.Equal((4f, FillState.Mid), (npc.Needs.Moral.Value, npc.Needs.Moral.State));
			npc.ChangeMoral(-2);
			Assert.Equal(FillState.Low, npc.Needs.Moral.State);
		}

		[Fact]
		public void OneActionRunsAndTheLatestRequestWaitsForIt()
		{
			OWHAICharacter npc = Npc("Bob");
			var changes = new List<OWHCharacter.ActionType>();
			npc.ActionChanged += (a, _) => changes.Add(a);

			// While Collect runs, Sleep and then Collect are requested, and only the latest is
			// kept. Setting Nothing ends the running action and starts the pending Collect, for
			// two ActionChanged calls in all.
			npc.ActualAction = OWHCharacter.ActionType.Collect;
			npc.ActualAction = OWHCharacter.ActionType.Sleep;
			npc.ActualAction = OWHCharacter.ActionType.Collect;
			npc.ActualAction = OWHCharacter.ActionType.Nothing;
			Assert.Equal((OWHCharacter.ActionType.Collect, 2), (npc.ActualAction, changes.Count));
			// With nothing pending, Nothing takes effect directly.
			npc.ActualAction = OWHCharacter.ActionType.Nothing;
			Assert.Equal(OWHCharacter.ActionType.Nothing, npc.ActualAction);
			// ChooseAction picks an action by itself. The test only checks that it is one of the
			// two it accepts.
			npc.ChooseAction();
			Assert.Contains(npc.ActualAction, new[] { OWHCharacter.ActionType.Collect, OWHCharacter.ActionType.Sleep });
		}

		[Fact]
		public void EmotionsReachTheBrainAndTheStrongestShowsOnTheFace()
		{
			OWHAICharacter npc = Npc("Bob");

			// Each emotion is written to the brain value of the same name. The stronger one, Anger
			// at 0.9 over Boredom at 0.5, reaches the face as a weight of 90.
			npc.TriggerEmotion("Anger", 0.9f);
			npc.TriggerEmotion("Boredom", 0.5f);
			Assert.Equal((0.9f, EmotionalState.Emotion.Anger), (npc.Entity.Anger, npc.HigherTriggeredEmotion));
			Assert.Equal(90f, npc.GetComponent<BlendShapeWeight>().Anger, 3);
		}

		/// <summary>The player as the game scene holds it, loaded from its character data.</summary>
		internal static CharacterData PlayerData()
		{
			// The model needs an Animator, an AnimationUtility and a child named mixamorig:Jaw.
			// After loading, the jaw is the target other characters look at.
			var model = new GameObject("Model");
			model.AddComponent<Animator>();
			model.AddComponent<AnimationUtility>();
			new GameObject("mixamorig:Jaw").transform.SetParent(model.transform);
			// Names like "<NormalFace>k__BackingField" are the compiler's backing fields for
			// auto-properties, written here directly.
			return ScriptableObject.CreateInstance<CharacterData>().Set("_entity", Part002AiTests.Brain("Margaret"))
				.Set("_profileData", Data()).Set("_model", model).Set("_character", StoryCharacter.CharacterEnum.Margaret).Set("<NormalFace>k__BackingField", FULL);
		}

		internal static OWHPlayerCharacter Player(out RectTransform pNotifications, bool pLoad = true)
		{
			// The player needs localization for notifications and audio for its voice. It also
			// needs a MainCamera and the three volume effects that the dialog, damage and flash
			// tests read.
			Scene.Localization();
			Part001AudioTests.Audio();
			var camera = new GameObject("Camera") { tag = "MainCamera" };
			camera.AddComponent<Camera>();
			var effects = ScriptableObject.CreateInstance<VolumeProfile>();
			effects.components.AddRange(new VolumeComponent[] { ScriptableObject.CreateInstance<DepthOfField>(), ScriptableObject.CreateInstance<Vignette>(), ScriptableObject.CreateInstance<ColorAdjustments>() });
			// Two gauges feed the HUD frame's health and moral displays.
			var (health, _, _, _) = Gauge();
			var (moral, _, _, _) = Gauge();
			var go = new GameObject("Player");
			OWHPlayerCharacter player;
			using (Engine.Loading())
			{
				var controller = go.AddComponent<PlayerCharacterController>().Set("_characterController", go.AddComponent<CharacterController>())
					.Set("_agent", go.AddComponent<NavMeshAgent>()).Set("_navMeshObstacle", go.AddComponent<NavMeshObstacle>());
				var volume = go.AddComponent<Volume>();
				volume.sharedProfile = effects;
				// The notification container is handed back through pNotifications, so tests can
				// read the texts it shows.
				player = go.AddComponent<OWHPlayerCharacter>().Set("_controller", controller).Set("_volumeProfile", volume).Set("_cameraTransform", camera.transform)
					.Set("_inventory", new OWHInventory().Set("_itemsParent", new GameObject("Carried"))).Set("_notificationDisplayer", Part001UiTests.Notifications(out pNotifications))
					.Set("_frame", Scene.Add<PlayerFrameUI>().Set("_characterFace", Scene.Add<Image>()).Set("_healthGauge", health).Set("_moralGauge", moral))
					.Set("_cameraController", Scene.Add<CinemachineFPController>().Set("_cameraTransform", camera.transform).Set("_flashLight", new GameObject("Light").transform));
			}
			// Passing false leaves the player unloaded, so CharacterManager can load it itself.
			if (pLoad)
				player.LoadPlayer(PlayerData());
			return player;
		}

		[Fact]
		public void LoadedPlayerTakesItsDataModelAndNeedsAndShowsThemOnTheHud()
		{
			var player = Player(out _);

			// LoadPlayer activates the object and takes the name, the character, the profile with
			// Hp 12 and three re-rolls, and the needs from the data.
			Assert.Equal((true, "Margaret", StoryCharacter.CharacterEnum.Margaret), (player.gameObject.activeSelf, player.Name, player.CharEnum));
			Assert.Equal((12, 3, 12f, 10f), (player.Profile.Hp, player.Profile.ReRollNumber, player.Needs.Health.Value, player.Needs.Moral.Value));
			Assert.Equal("mixamorig:Jaw", player.Controller.TargetToBeLooked.name);
			// The HUD frame, found by its object name, shows the data's NormalFace sprite.
			Assert.Same(FULL, GameObject.Find("PlayerFrameUI").GetComponent<PlayerFrameUI>().CharacterSprite);
		}

		[Fact]
		public void PlayerTellsOfEachItemPutInItsInventory()
		{
			var player = Player(out _);
			int added = 0;
			player.OnItemAdded += () => added++;

			// Each call raises OnItemAdded once. The second call passes 1 against a stack built
			// with 4, and the inventory then counts 1 for ID 8.
			player.AddItemToInventory(Part010InventoryTests.Item(Part010InventoryTests.Data(7, 5), 2));
			player.AddItemToInventory(Part010InventoryTests.Item(Part010InventoryTests.Data(8, 5), 4), 1);
			Assert.Equal((1, 2), (player.ItemCountByID[8], added));
		}

		[Fact]
		public void CredibilityChangesAreNotifiedAndZeroIsRaised()
		{
			var player = Player(out RectTransform notifications);
			int zero = 0;
			player.OnPlayerZeroCredibility += () => zero++;
			// The starting value is set without a notification.
			player.InitialiseCredibility(2);

			// Rising from 2 to 3 and falling to 0 each notify once, and the notifications appear
			// after a step. Setting 0 a second time neither notifies nor raises
			// OnPlayerZeroCredibility again.
			player.Credibility = 3;
			player.Credibility = 0;
			player.Credibility = 0;
			Engine.Step();
			Assert.Equal(new[] { "Your credibility has increased", "Your credibility has decreased" }, notifications.GetComponentsInChildren<TextMeshProUGUI>().Select(t => t.text));
			Assert.Equal((0, 1), (player.Credibility, zero));
		}

		[Fact]
		public void DialogLocksInputAndReturnsToTheModeAskedFor()
		{
			var player = Player(out _);
			var modes = new List<OWHPlayerCharacter.PlayerMode>();
			player.OnPlayerModeChange += modes.Add;
			// The profile's DepthOfField is fetched up front so its active flag can be read after
			// the dialog.
			player.GetComponent<Volume>().profile.TryGet(out DepthOfField depth);

			// SetMode is not awaited; setting InDialog then switches the mode to Dialog within 30
			// steps and locks input.
			_ = player.SetMode(OWHPlayerCharacter.PlayerMode.Investigation);
			player.InDialog = true;
			Assert.True(Engine.RunUntil(() => player.Mode == OWHPlayerCharacter.PlayerMode.Dialog, 30));
			Assert.True(player.LockInput);
			// ReturnToModeAfterDialog sets the mode to return to. Clearing InDialog then leads to
			// Character mode, unlocks input and leaves depth of field active.
			player.ReturnToModeAfterDialog();
			player.InDialog = false;
			Assert.True(Engine.RunUntil(() => player.Mode == OWHPlayerCharacter.PlayerMode.Character, 30));
			Assert.Equal((false, true), (player.LockInput, depth.active));
			Assert.Equal(new[] { OWHPlayerCharacter.PlayerMode.Investigation, OWHPlayerCharacter.PlayerMode.Dialog, OWHPlayerCharacter.PlayerMode.Character }, modes);
		}

		[Fact]
		public void FlashAndDamageShowOnTheScreenEffects()
		{
			var player = Player(out _);
			VolumeProfile effects = player.GetComponent<Volume>().profile;
			effects.TryGet(out ColorAdjustments flash);
			effects.TryGet(out Vignette vignette);
			// The flash effect is cleared first, so its activation can only come from Flash.
			flash.active = false;

			// Flash turns the colour adjustment on at once and off when its task completes.
			Task flashing = player.Flash(0.2f);
			Assert.True(flash.active);
			Assert.True(Engine.RunUntil(() => flashing.IsCompleted, 15));
			Assert.False(flash.active);
			// Damage turns the vignette red, with an intensity from 0.15 to 0.3 ten steps later,
			// and back to 0 after twenty more.
			player.TakeDamage(9);
			Engine.Step(10);
			Assert.Equal(Color.red, vignette.color.value);
			Assert.InRange(vignette.intensity.value, 0.15f, 0.3f);
			Engine.Step(20);
			Assert.Equal(0f, vignette.intensity.value);
		}

		[Fact]
		public void IntroducedNpcsAndFoundCluesGoToTheDiaryOnceAndCanBeViewed()
		{
			var player = Player(out _);
			OWHAICharacter bob = Npc("Bob");
			Clue clue = ScriptableObject.CreateInstance<Clue>();
			clue.ID = 12;
			int introduced = 0, found = 0;
			player.OnNPCIntroduce += () => introduced++;
			player.OnClueAdded += _ => found++;
			// Before being introduced, the NPC's speaker name is UNKNOW_SPEAKER_NAME.
			string unknown = bob.SpeakerName;

			// Repeated introductions and repeated clues count only once each.
			bob.IntroduceMe(player);
			bob.IntroduceMe(player);
			player.AddClue(clue);
			player.AddClue(clue);
			Assert.Equal((BaseStoryCharacter.UNKNOW_SPEAKER_NAME, "Bob", 1, 1), (unknown, bob.SpeakerName, introduced, found));
			// Being known and being viewed are separate states; only ViewNPC and ViewClue mark an
			// NPC or a clue as viewed.
			Assert.Equal((true, false, true), (player.KnowNPC(bob), player.HasBeenViewedNPC(bob), player.HaveClue(clue)));
			player.ViewNPC(bob);
			player.ViewClue(clue);
			Assert.Equal((true, true, 1), (player.HasBeenViewedNPC(bob), player.HasBeenViewedClue(clue), player.CluesCount));
		}

		[Fact]
		public void VoiceFollowsTheMessageTypeAndTextsComeFromTheCharactersTable()
		{
			var player = Player(out _);

			// The message type picks the voice event under the character's name: Laugh plays the
			// laugh event and Statement plays the neutral one.
			player.PlayDialogVoice(DialogMessageType.Laugh);
			player.PlayDialogVoice(DialogMessageType.Statement);
			Assert.NotNull(FMOD.StandIn.Device.Last("event:/CHARACTER/VOICES/Global/Margaret/VO_Margaret_Laugh"));
			Assert.NotNull(FMOD.StandIn.Device.Last("event:/CHARACTER/VOICES/Global/Margaret/VO_Margaret_Neutral"));
			// Biography(false) gives the short text and Biography(true) the long one. DiaryEntry
			// is a separate text.
			Assert.Equal(new[] { "The housekeeper.", "Margaret keeps the house and its secrets.", "Margaret saw more than she says." },
				new[] { player.Biography(false), player.Biography(true), player.DiaryEntry }.Select(e => e.Value));
		}

		[Fact]
		public void SleepingAndTalkingShowOnTheAnimatorAndSleepHoldsTheAction()
		{
			Part001AudioTests.Audio();
			OWHAICharacter npc = Npc("Bob");
			// Sleeping and Sitting are on layer 0, driven by IsSleeping and IsSitting. Talking is
			// on layer 1, driven by IsTalking.
			Animator animator = npc.GetComponent<Animator>().AddState("Idle").AddState("Sleeping").AddState("Sitting").AddState("Quiet", layer: 1).AddState("Talking", layer: 1)
				.AddTransition("Idle", "Sleeping", "IsSleeping", true).AddTransition("Sleeping", "Idle", "IsSleeping", false).AddTransition("Idle", "Sitting", "IsSitting", true)
				.AddTransition("Quiet", "Talking", "IsTalking", true, layer: 1);

			// Sleep sets the Sleep action and the IsSleeping parameter. Talking plays on its own
			// layer at the same time.
			npc.Sleep();
			npc.IsTalking = true;
			Engine.Step(10);
			Assert.Equal((true, true, OWHCharacter.ActionType.Sleep), (animator.GetCurrentAnimatorStateInfo(0).IsName("Sleeping"), animator.GetCurrentAnimatorStateInfo(1).IsName("Talking"), npc.ActualAction));
			// After WakeUp, WaitForSit completes once the character is sitting, and the action is
			// back to Nothing.
			npc.WakeUp();
			Task sit = npc.WaitForSit(true);
			Assert.True(Engine.RunUntil(() => sit.IsCompleted, 30));
			Assert.Equal(OWHCharacter.ActionType.Nothing, npc.ActualAction);
		}

		[Fact]
		public void CollectingTakesTheStackDuringTheGatherAnimationThenFreesTheAction()
		{
			Scene.Localization();
			Part001AudioTests.Audio();
			OWHAICharacter npc = Npc("Bob");
			// GatherGround starts a two-state pickup of 0.2 seconds each before the animator
			// returns to Idle.
			npc.GetComponent<Animator>().AddState("Idle").AddState("PickUpGroundStart", 0.2f).AddState("PickUpGroundEnd", 0.2f)
				.AddTransition(null, "PickUpGroundStart", "GatherGround").AddTransition("PickUpGroundStart", "PickUpGroundEnd").AddTransition("PickUpGroundEnd", "Idle");
			BaseItem rope = Part010InventoryTests.Item(Part010InventoryTests.Data(7, 5), 3);

			// Collect sets the Collect action at once. The stack of 3 is taken during the gather
			// animation.
			Task collect = npc.Collect(rope);
			Assert.Equal(OWHCharacter.ActionType.Collect, npc.ActualAction);
			Assert.True(Engine.RunUntil(() => collect.IsCompleted, 100));
			// Once collected, the item object is destroyed, so Unity's equality reads it as null,
			// and the action is freed.
			Assert.Equal((3, true, OWHCharacter.ActionType.Nothing), (npc.ItemCountByID[7], rope == null, npc.ActualAction));
		}

		[Fact]
		public void ManagerLoadsTheChosenPlayerFindsTheHostAndTurnsListenersToTheSpeaker()
		{
			// The player is left unloaded so that InitChoosedPlayer can load it.
			OWHPlayerCharacter player = Player(out _, false);
			OWHAICharacter host = Npc("Host", StoryCharacter.CharacterEnum.Host, new Vector3(2, 0, 4)), bob = Npc("Bob", StoryCharacter.CharacterEnum.Albert, new Vector3(-2, 0, 4));
			// Each NPC prefab names its head as the look target in the inspector.
			foreach (OWHAICharacter npc in new[] { host, bob })
				npc.Controller.Set("<TargetToBeLooked>k__BackingField", npc.transform.Find("Head"));
			Transform focus = new GameObject("Focus").transform;
			CharacterManager manager;
			using (Engine.Loading())
				manager = Scene.Add<CharacterManager>().Set("_player", player).Set("_npcCharacters", new[] { host, bob }).Set("_talkToAllTransfrom", focus)
					.Set("_groundTextures", new Character3DMooveManager<OWHPlayerCharacter, OWHAICharacter, OWHCharacter>.GroundTexture[0]);
			// The data is registered under "MargaretData", the key that loading for Margaret
			// reads.
			UnityEngine.AddressableAssets.Addressables.Register("MargaretData", PlayerData());

			Task load = manager.InitChoosedPlayer(StoryCharacter.CharacterEnum.Margaret);
			Assert.True(Engine.RunUntil(() => load.IsCompleted, 10));
			// LoadCharacters loads the NPCs, filling Bob's moral to 10, and takes the NPC whose
			// character is Host as Host.
			manager.LoadCharacters();
			Assert.Equal(("Margaret", host, 10f), (player.Name, manager.Host, bob.Needs.Moral.Value));

			foreach (OWHCharacter character in new OWHCharacter[] { player, host, bob })
				manager.AddCharacterToDialog(character);
			// With MultiCharacters, listeners look at the speaker's head, while the speaker looks
			// at the focus transform.
			manager.ChangeSpeakerCharacter(host, DialogMessageReceiverType.MultiCharacters, DialogMessageType.Talk, StoryCharacter.CharacterEnum.None);
			Assert.Equal((host.transform.Find("Head"), focus), (bob.Controller.LookTransform, host.Controller.LookTransform));
			// The focus sits halfway between the player's look target and Bob's head, the average
			// of the two positions.
			Assert.Equal((player.Controller.TargetToBeLooked.position + bob.transform.Find("Head").position) / 2, focus.position);
			// StopDialog clears every look target within 200 steps.
			manager.StopDialog();
			Assert.True(Engine.RunUntil(() => bob.Controller.LookTransform == null && host.Controller.LookTransform == null, 200));
		}

		/// <summary>
		/// Builds an RPG icon with an image, a value text and two level buttons. Skill icons also
		/// get four expertise stars.
		/// </summary>
		private static I Icon<I>() where I : RPGIcon
		{
			I icon = new GameObject(typeof(I).Name, typeof(RectTransform)).AddComponent<I>().Set("_iconImage", Scene.Add<Image>()).Set("_valueTxt", Scene.Add<TextMeshProUGUI>())
				.Set("_increaseLvl", Scene.Add<Button>()).Set("_decreaseLvl", Scene.Add<Button>());
			return icon is GGJSkillIcon ? icon.Set("_expertiseStars", Enumerable.Range(0, 4).Select(_ => new GameObject("Star")).ToArray()) : icon;
		}

		/// <summary>019's character sheet, spending XP, with its icons, confirm window and secondary rows (xp the last).</summary>
		internal static OWHCharacterInfoFrame Sheet(out GGAttributeIcon[] attributes, out GGJSkillIcon[] skills, out ConfirmWindow confirm, out TextMeshProUGUI xp)
		{
			// The sheet needs a StaticReferenceManager, given empty icon lists here. It has seven
			// attribute icons, fourteen skill icons and four secondary rows: physical, resistance,
			// hp and xp.
			using (Engine.Loading())
			{
				Scene.Add<StaticReferenceManager>().Set("_data", ScriptableObject.CreateInstance<GameData>().Set("_skillIcons", new GameData.SkillIcon[0]).Set("_attributeIcons", new GameData.AttributeIcon[0]));
				attributes = Enumerable.Range(0, 7).Select(_ => Icon<GGAttributeIcon>()).ToArray();
				skills = Enumerable.Range(0, 14).Select(_ => Icon<GGJSkillIcon>()).ToArray();
				confirm = Scene.Add<ConfirmWindow>().Set("_titleTxt", Scene.Add<TextMeshProUGUI>()).Set("_msgTxt", Scene.Add<TextMeshProUGUI>());
				TextMeshProUGUI text = null;
				RPGSecondaryAttributeLayout[] rows = Enumerable.Range(0, 4).Select(_ => Scene.Add<RPGSecondaryAttributeLayout>().Set("_containerConditionTrue", new GameObject().transform)
					.Set("_containerConditionFalse", new GameObject().transform).Set("_textValue", text = Scene.Add<TextMeshProUGUI>())).ToArray();
				// text is reassigned for each row, so it ends as the xp row's text.
				xp = text;
				return new GameObject("Sheet", typeof(RectTransform)).AddComponent<OWHCharacterInfoFrame>().Set("_nameTxt", Scene.Add<TextMeshProUGUI>()).Set("_confirmWindow", confirm).Set("_attributes", attributes).Set("_skill", skills)
					.Set("_characterPortrait", Scene.Add<Image>()).Set("_frameMode", OWHCharacterInfoFrame.FrameMode.SpendingXP).Set("_confirmButton", Scene.Add<Button>())
					.Set("_backButton", Scene.Add<Button>()).Set("_biographyLocalizeStringEvent", Scene.Add<LocalizeStringEvent>()).Set("_physicalLayout", rows[0])
					.Set("_resistanceLayout", rows[1]).Set("_hpLayout", rows[2]).Set("_xpLayout", rows[3]).Set("_attributesAndSkills", Scene.Add<VerticalLayoutGroup>());
			}
		}

		[Fact]
		public void CharacterSheetReservesXpForPendingLevelsAndConfirmsThemOnTheProfile()
		{
			OWHPlayerCharacter player = Player(out _);
			player.Profile.EarnExp(600);
			OWHCharacterInfoFrame sheet = Sheet(out GGAttributeIcon[] attributes, out GGJSkillIcon[] skills, out ConfirmWindow confirm, out TextMeshProUGUI xp);
			confirm.gameObject.SetActive(false);
			Engine.Step();

			sheet.Display(player);
			// After 600 XP, the sheet shows 200 for spending.
			Assert.Equal("200", xp.text);
			// Raising the seventh attribute (mind 35 → 40) and the first skill (melee 50 → 60)
			// takes the shown XP to 0. Nothing reaches the profile yet.
			attributes[6].IncreaseLevel();
			skills[0].IncreaseLevel();
			Assert.Equal(("0", "40", "60"), (xp.text, attributes[6].ValueTxt.text, skills[0].ValueTxt.text));
			// ConfirmLevelUp asks through the confirm window. Button 1 accepts, and the profile
			// then levels up with the pending choices.
			sheet.ConfirmLevelUp();
			confirm.OnBtnClick(1);
			Assert.True(Engine.RunUntil(() => player.Profile.Xp == 0, 5));
			Assert.Equal((40, Exp.Professional, "60"), (player.Profile.Mind.ActualValue, player.Profile.Melee.Exp, skills[0].ValueTxt.text));
		}

		/// <summary>
		/// A minimal handed item: equipment type with a one-handed animation. Its model is set
		/// through _model.
		/// </summary>
		private class Knife : HandedItemData<BagData.BagType>
		{
			public override BaseItem.ItemType Type => BaseItem.ItemType.Equipment;
			public override HandedAnimationType AnimationType => HandedAnimationType.OneHanded;
		}

		[Fact]
		public void EquippingAHandedItemPutsItInHandAndDrawsIt()
		{
			Part001AudioTests.Audio();
			OWHAICharacter npc = Npc("Bob", pControllerAt: Vector3.zero);
			npc.GetComponent<Animator>().AddState("Sheathed", layer: 1).AddState("Draw", 0.2f, 1).AddState("Drawn", layer: 1)
				.AddTransition("Sheathed", "Draw", "IsDraw", true, layer: 1).AddTransition("Draw", "Drawn", layer: 1);
			GameObject blade = new GameObject("Blade");

			// EquipItem places the item in the primary hand, with its model as Prefab. Layer 1 is
			// in Drawn once the task completes.
			Task equip = npc.EquipItem(ScriptableObject.CreateInstance<Knife>().Set("_model", blade));
			Assert.True(Engine.RunUntil(() => equip.IsCompleted, 30));
			Assert.Equal((blade, HandedAnimationType.OneHanded), (npc.Controller.PrimaryHanded.Item.Prefab, npc.Controller.PrimaryHanded.AnimationType));
			Assert.True(npc.GetComponent<Animator>().GetCurrentAnimatorStateInfo(1).IsName("Drawn"));
		}

		[Fact]
		public void NeedRaisesTheBandsItFallsThroughAndKeepsTheLowestReached()
		{
			var needs = new NeedState();
			needs.Health.MaxValue = 20;
			int changes = 0, lows = 0;
			needs.Health.OnValueChange += () => changes++;
			needs.Health.OnLowState += () => lows++;

			// With MaxValue 20, a value of 11 gives 0.55, which is in the Mid band.
			needs.Health.Value = 11;
			Assert.Equal((FillState.Mid, 0.55f), (needs.Health.State, needs.Health.PercentValue));
			// -3 is clamped to 0, which is VeryLow and raises OnLowState once.
			needs.Health.Value = -3;
			Assert.Equal((FillState.VeryLow, 0f, 1), (needs.Get(NeedType.health).State, needs.Health.Value, lows));
			// Rising to 15 and then falling to 5 (0.25) lands in Low and raises OnLowState again.
			// Each of the four assignments raises OnValueChange once.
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

			// Init hands the needs and the face sprite to the frame. From then on, changes to the
			// needs reach the gauges.
			frame.Init(needs, FULL);
			needs.Health.Value = 4;
			// Health 4 of 10 shows "4" with a fill of 0.4. Moral, left untouched, shows "100".
			Assert.True(Engine.RunUntil(() => healthText.text == "4" && moralText.text == "100", 200));
			Assert.Equal(0.4f, healthFill.fillAmount, 4);
			Assert.Same(FULL, frame.CharacterSprite);
		}

		/// <summary>
		/// The struct is boxed once so that both Set calls write _type and _icon into the same
		/// boxed copy, which is then unboxed.
		/// </summary>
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
			// Icons are looked up in the scene's GameData. Melee and Mind find theirs; Stealth has
			// no entry and gets null.
			Assert.Equal((melee, mind, null), (new Skill(Skill.SkillType.Melee, attribute, Exp.Beginner).Icon, attribute.Icon, new Skill(Skill.SkillType.Stealth, attribute, Exp.Beginner).Icon));
			Assert.Equal(new[] { clue }, StaticReferenceManager.Instance.Clues);
		}

		[Fact]
		public void GaugeCountsToTheNewValueFillsAndTakesTheBackgroundOfItsLevel()
		{
			var (gauge, text, fill, background) = Gauge();

			// The background switches to MID at once. The text then counts up from 3 and the fill
			// moves from 0.3.
			Task update = gauge.UpdateValue(6, 0.6f);
			Assert.Same(MID, background.sprite);
			Engine.Step(18);
			// After 18 steps the text reads 4 and the fill is between 0.35 and 0.55. On completion
			// both hold the targets exactly.
			Assert.Equal("4", text.text);
			Assert.InRange(fill.fillAmount, 0.35f, 0.55f);
			Assert.True(Engine.RunUntil(() => update.IsCompleted, 40));
			Assert.Equal(("6", 0.6f), (text.text, fill.fillAmount));
		}

		[Fact]
		public void EachNewValueCompletesTheOneRunningBeforeIt()
		{
			var (gauge, text, fill, _) = Gauge();
			Task first = gauge.UpdateValue(6, 0.6f);
			Engine.Step(5);
			// Each new UpdateValue completes the one running before it.
			Task second = gauge.UpdateValue(2, 0.1f);
			Engine.Step(5);

			Task third = gauge.UpdateValue(9, 0.9f);
			Engine.Step();
			Assert.Equal((true, true), (first.IsCompleted, second.IsCompleted));
			// When the third update starts, the second has completed with its fill at 0.1.
			Assert.Equal(0.1f, fill.fillAmount, 4);
			Assert.True(Engine.RunUntil(() => third.IsCompleted, 80));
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
			// 0.1 is below every threshold, so the lowest state, LOW, is used.
			Assert.Same(LOW, background.sprite);
			Assert.True(Engine.RunUntil(() => second.IsCompleted, 60));
			Assert.Equal("2", text.text);
			Assert.Equal(0.1f, fill.fillAmount, 4);
		}
	}
}
