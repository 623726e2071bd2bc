/*
 * Tests the story cast. Cast and CastMember close the generic manager and character with overrides
 * that record routed dialog lines and played voices in lists instead of acting on them. Member
 * builds an AI character carrying a story component. LoadCast registers two NPC prefabs, creates
 * the cast around the player Anna, and awaits InitChoosedCharacter before any test touches NPC1 or
 * NPC2. The tests then check prefab loading, dialog routing by receiver type, lookups by character
 * flag, ground detection from terrain textures, scripted moves, and turning toward a speaker.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SELVILIN.AI;
using SELVILIN.Extensions;
using SELVILIN.Story;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.StandIn;
using Xunit;
using CharacterEnum = SELVILIN.Story.StoryCharacter.CharacterEnum;

namespace SELVILIN.Tests
{
	public class Part006StoryTests : EngineTest
	{
		/// <summary>A story character as a game's own (014 OWHCharacter) closes it: voices are noted.</summary>
		public class CastMember : Story3DMooveCharacter
		{
			/// <summary>
			/// Each voice override appends one entry, so a test can compare the order and number of
			/// voices played.
			/// </summary>
			public readonly List<string> Voices = new List<string>();
			public override string SpeakerName => Name;
			protected override void PlayBadMoodVoice() => Voices.Add("Bad");
			protected override void PlayGoodMoodVoice() => Voices.Add("Good");
			protected override void PlayNormalMoodVoice() => Voices.Add("Normal");
			public override void PlayDialogVoice(DialogMessageType pType) => Voices.Add(pType.ToString());
			public override void IntroduceMe(StoryCharacter pTo) { }
		}

		/// <summary>The cast as a game's own (014 CharacterManager) closes it: the routes taken are noted.</summary>
		public class Cast : Character3DMooveManager<CastMember, CastMember, CastMember>
		{
			public readonly List<string> Routed = new List<string>();
			public override Task InitChoosedPlayer(CharacterEnum pPlayer) => Task.CompletedTask;
			public override Task TriggerEmotionalEventForDialogCharacters(EmotionalEvent pEvent) => Task.CompletedTask;
			/// <summary>
			/// Only lines whose type IsSpoken are routed; in the routing test the Mule line is the
			/// one left out.
			/// </summary>
			protected override bool UpdateDialogMessageType(DialogMessageType pMessageType) => pMessageType.IsSpoken();
			protected override void UpdateTalkingToPlayer(CastMember pSpeaker) => Routed.Add(pSpeaker.Name + ">Player");
			protected override void UpdateTalkingToSelf(CastMember pSpeaker) => Routed.Add(pSpeaker.Name + ">Self");
			/// <summary>
			/// Joins the listeners in list order. A null entry gives an empty name, which is why a
			/// flag with no cast member leaves a trailing comma.
			/// </summary>
			protected override void TalkToCharacters(CastMember pSpeaker, IList<CastMember> pCharacters) =>
				Routed.Add(pSpeaker.Name + ">" + string.Join(",", pCharacters.Select(c => c?.Name)));
		}

		/// <summary>
		/// Builds the character inside Engine.Loading and parents it with its world position kept,
		/// so a prefab placed under the inactive Assets holder keeps the x it was given.
		/// </summary>
		private static CastMember Member(string pName, CharacterEnum pEnum, Vector3 pPosition, Transform pParent = null)
		{
			using (Engine.Loading())
			{
				var controller = Part006CharacterTests.Character<AICharacterController>(pPosition, pName);
				controller.transform.SetParent(pParent, true);
				return controller.gameObject.AddComponent<CastMember>().Set("_entity", ScriptableObject.CreateInstance<NPCBrain>().Set("_name", pName))
					.Set("_charEnum", pEnum).Set("_animator", controller.Animator).Set("_controller", controller).Set("_rotateAngleSpeed", 0.005f);
			}
		}

		/// <summary>The player Anna (Woman) and the cast; the NPC prefabs Margaret and Henry are registered under "AI" + name,
		/// kept under an inactive holder as assets are; the loaded NPCs are then placed in the scene, as the story does.</summary>
		private static Cast LoadCast(params Character3DMooveManager<CastMember, CastMember, CastMember>.GroundTexture[] pGrounds)
		{
			var assets = new GameObject("Assets");
			// The holder is made inactive before the prefabs are parented to it, so the registered
			// prefabs sit in an inactive hierarchy.
			assets.SetActive(false);
			Addressables.Register("AIMargaret", Member("Margaret", CharacterEnum.Margaret, new Vector3(3, 0, 0), assets.transform).gameObject);
			Addressables.Register("AIHenry", Member("Henry", CharacterEnum.Henry, new Vector3(6, 0, 0), assets.transform).gameObject);
			Cast cast;
			using (Engine.Loading())
				cast = new GameObject("Cast").AddComponent<Cast>().Set("_player", Member("Anna", CharacterEnum.Woman, new Vector3(-2, 0, 0)))
					.Set("_npcSpawn", new GameObject("Spawn").transform).Set("_groundTextures", pGrounds);
			// The init task is polled for up to 20 steps. Afterwards NPC1 is Margaret and NPC2 is
			// Henry, in the order of the array.
			Task init = cast.InitChoosedCharacter(CharacterEnum.Woman, new[] { CharacterEnum.Margaret, CharacterEnum.Henry });
			Assert.True(Engine.RunUntil(() => init.IsCompleted, 20));
			// Only NPC1 is moved out of the spawn, keeping its world position. NPC2 stays under
			// the spawn, which init hides, so its ground type stays None in the terrain test.
			cast.NPC1.transform.SetParent(null, true);
			Engine.Step();
			return cast;
		}

		[Fact]
		public void CastLoadsTheNpcPrefabsByNameWaitsForTheirAwakeAndHidesTheSpawn()
		{
			Cast cast;
			Transform spawn;
			using (Engine.Loading())
				cast = new GameObject("Cast").AddComponent<Cast>().Set("_player", Member("Anna", CharacterEnum.Woman, Vector3.zero))
					.Set("_npcSpawn", spawn = new GameObject("Spawn").transform).Set("_groundTextures", new Cast.GroundTexture[0]);
			var assets = new GameObject("Assets");
			assets.SetActive(false);
			// Only AIWoman is registered, yet the Girl request below is expected to load it; the
			// query test likewise finds the Woman player through GetCharacter(Girl).
			Addressables.Register("AIWoman", Member("Girl", CharacterEnum.Woman, Vector3.zero, assets.transform).gameObject);

			Task init = cast.InitChoosedCharacter(CharacterEnum.Man, new[] { CharacterEnum.Girl });
			Assert.True(Engine.RunUntil(() => init.IsCompleted, 20));
			// The loaded NPC is parented to the spawn and the spawn is hidden, yet didAwake shows
			// the loaded copy still ran Awake.
			Assert.Equal(("Girl", spawn, false), (cast.NPC1.Name, cast.NPC1.transform.parent, spawn.gameObject.activeSelf));
			Assert.True(cast.NPC1.didAwake);
			cast.LoadCharacters();
			// After LoadCharacters, the NPC's attitude toward the player starts at 0.
			Assert.Equal(0f, cast.NPC1.Entity.GetCharacterAttitude(cast.Player.Entity));

			// An empty NPC list must still let init complete, here within 5 steps.
			Task none = cast.InitChoosedCharacter(CharacterEnum.Man, new CharacterEnum[0]);
			Assert.True(Engine.RunUntil(() => none.IsCompleted, 5));
		}

		[Fact]
		public void DialogIsRoutedByReceiverTypeAndOnlyForSpokenLines()
		{
			Cast cast = LoadCast();
			// Six calls produce five routes. ToSpeaker routes to the player and Self to the
			// speaker alone. ToCharacter gives one slot per flag, and MultiCharacters goes to the
			// characters added to the dialog, in the order they were added.
			cast.ChangeSpeakerCharacter(cast.NPC1, DialogMessageReceiverType.ToSpeaker, DialogMessageType.Talk, CharacterEnum.None);
			cast.ChangeSpeakerCharacter(cast.NPC1, DialogMessageReceiverType.Self, DialogMessageType.Mind, CharacterEnum.None);
			// Henry, Woman and Thomas become Anna, Henry and an empty slot, because Thomas has no
			// cast member.
			cast.ChangeSpeakerCharacter(cast.NPC1, DialogMessageReceiverType.ToCharacter, DialogMessageType.Talk, CharacterEnum.Henry | CharacterEnum.Woman | CharacterEnum.Thomas);
			cast.AddCharacterToDialog(cast.NPC2);
			cast.AddCharacterToDialog(cast.Player);
			cast.ChangeSpeakerCharacter(cast.NPC1, DialogMessageReceiverType.MultiCharacters, DialogMessageType.Dialog, CharacterEnum.None);
			cast.RemoveCharacterToDialog(cast.NPC2);
			// With Henry removed, only Anna is left in the dialog, so her Laugh is routed to
			// herself.
			cast.ChangeSpeakerCharacter(cast.Player, DialogMessageReceiverType.MultiCharacters, DialogMessageType.Laugh, CharacterEnum.None);
			// Mule is not a spoken type, so this call adds no route.
			cast.ChangeSpeakerCharacter(cast.NPC1, DialogMessageReceiverType.Player, DialogMessageType.Mule, CharacterEnum.None);

			Assert.Equal(new[] { "Margaret>Player", "Margaret>Self", "Margaret>Anna,Henry,", "Margaret>Henry,Anna", "Anna>Anna" }, cast.Routed);
			// Debate has no routing case, and the call throws ArgumentOutOfRangeException.
			Assert.Throws<System.ArgumentOutOfRangeException>(() => cast.ChangeSpeakerCharacter(cast.NPC1, DialogMessageReceiverType.Debate, DialogMessageType.Talk, CharacterEnum.None));
		}

		[Fact]
		public void CastQueriesFindCharactersByTheirSingleFlag()
		{
			Cast cast = LoadCast();
			// NPCEnum combines the flags of the loaded NPCs.
			Assert.Equal((CharacterEnum.Margaret | CharacterEnum.Henry), cast.NPCEnum);
			Assert.Same(cast.NPC2, cast.GetCharacter(CharacterEnum.Henry));
			Assert.Same(cast.Player, cast.GetCharacter(CharacterEnum.Girl));
			// GetCharacter matches a single flag, so a combination of two flags finds no one.
			Assert.Null(cast.GetCharacter(CharacterEnum.Henry | CharacterEnum.Margaret));
			var visited = new List<string>();
			cast.ForEachCharacter(c => visited.Add(c.Name));
			// ForEachCharacter visits the player first, then NPC1 and NPC2.
			Assert.Equal(new[] { "Anna", "Margaret", "Henry" }, visited);
		}

		[Fact]
		public void GroundTypeFollowsTheTerrainTextureUnderEachCharacter()
		{
			Texture2D grass = new Texture2D(1, 1), sand = new Texture2D(1, 1);
			Cast cast = LoadCast(new Cast.GroundTexture { Texture = grass, GroundType = GroundedLivingController.GroundType.Grass },
				new Cast.GroundTexture { Texture = sand, GroundType = GroundedLivingController.GroundType.Sand });
			// The terrain spans x -10 to 10 at 1 m per alphamap column, and columns below 10 are
			// grass. World x below 0 therefore reads grass and x 0 or above reads sand: Anna at -2
			// stands on grass, Margaret at 3 on sand.
			var data = new TerrainData { size = new Vector3(20, 1, 10), alphamapResolution = 20, terrainLayers = new[] { new TerrainLayer { diffuseTexture = grass }, new TerrainLayer { diffuseTexture = sand } } };
			var map = new float[20, 20, 2];
			for (int y = 0; y < 20; y++)
				for (int x = 0; x < 20; x++) map[y, x, x < 10 ? 0 : 1] = 1f;
			data.SetAlphamaps(0, 0, map);
			var terrain = new GameObject("Terrain").AddComponent<Terrain>();
			terrain.terrainData = data;
			terrain.transform.position = new Vector3(-10, 0, -5);
			// A trigger box on the terrain, scaled by 60 on x and z, encloses the characters'
			// positions.
			var area = terrain.gameObject.AddComponent<BoxCollider>();
			area.isTrigger = true;
			terrain.transform.localScale = new Vector3(60, 1, 60);

			cast.LoadCharacters();
			Engine.Step(2);
			Assert.Equal((GroundedLivingController.GroundType.Grass, GroundedLivingController.GroundType.Sand), (cast.Player.Controller.Ground, cast.NPC1.Controller.Ground));

			// Henry stays under the hidden spawn and keeps None.
			Assert.Equal(GroundedLivingController.GroundType.None, cast.NPC2.Controller.Ground);
			cast.NPC1.transform.position = new Vector3(-3, 0, 0);
			// After Margaret is moved onto grass, the ground still reads sand after 30 steps and
			// reads grass within 25 more, so the change arrives on a delay.
			Engine.Step(30);
			Assert.Equal(GroundedLivingController.GroundType.Sand, cast.NPC1.Controller.Ground);
			Engine.Step(25);
			Assert.Equal(GroundedLivingController.GroundType.Grass, cast.NPC1.Controller.Ground);
		}

		[Fact]
		public void ScriptedMovesWalkOrRunTheCastToTheirMarks()
		{
			Cast cast = LoadCast();
			var mark = new GameObject("Mark").transform;
			mark.position = new Vector3(0, 0, 4);
			mark.forward = Vector3.left;

			// RunNPC1 starts a run and MovePlayerAndSetRotation starts a walk to the mark, while
			// SetNPC2Rotation only turns Henry, and does so at once.
			cast.RunNPC1(mark);
			cast.MovePlayerAndSetRotation(mark);
			cast.SetNPC2Rotation(mark);
			Assert.True(cast.NPC1.Controller.IsRunning && cast.Player.Controller.IsWalking);
			Assert.True(cast.NPC2.transform.forward == Vector3.left);
			Assert.True(Engine.RunUntil(() => !cast.NPC1.Controller.IsRunning && !cast.Player.Controller.IsWalking, 100));
			// The walk ends exactly on the mark's position, with the player turned to the mark's
			// forward, left.
			Assert.True(cast.Player.transform.position == mark.position && cast.Player.transform.forward == Vector3.left);
			Assert.True(cast.NPC1.transform.position == mark.position);
		}

		[Fact]
		public void StoryCharacterTurnsToALineOnlyWhenIdleAndTheTurnIsLarge()
		{
			Cast cast = LoadCast();
			CastMember anna = cast.Player;
			var speaker = new GameObject("Speaker").transform;
			speaker.position = anna.transform.position + new Vector3(1, 1, 1);

			// The speaker is 45 degrees off to the side, so Anna looks at it but her body keeps
			// facing forward.
			anna.DialogRotate(speaker);
			Engine.Step(30);
			Assert.Same(speaker, anna.Controller.LookTransform);
			Assert.True(anna.transform.forward == Vector3.forward);
			speaker.position = anna.transform.position + new Vector3(-4, 1, 0);
			// At 90 degrees the turn is large enough that the body turns left, within 40 steps.
			anna.DialogRotate(speaker);
			Assert.True(Engine.RunUntil(() => anna.transform.forward == Vector3.left, 40));
			anna.StopDialogRotate();
			// StopDialogRotate clears the look target over later steps rather than within the
			// call.
			Assert.True(Engine.RunUntil(() => anna.Controller.LookTransform == null, 60));

			// With no mood change, both the mood voice and the plain voice play Normal.
			anna.PlayMoodVoice();
			anna.PlayVoice();
			Assert.Equal(new[] { "Normal", "Normal" }, anna.Voices);
			Assert.Equal("Anna", anna.Name);
		}
	}
}
