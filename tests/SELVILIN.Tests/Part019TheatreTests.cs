/*
 * Exercises the theatre. Stage prefabs are registered as Addressables named Scene{n}. A Theater
 * loads them one at a time behind a curtain, using a camera manager and a character loader. Stage
 * builds each prefab with spawns and one spotlight per light key. Theater sets up the scene
 * objects while loading and steps once. The tests then call StartShow, the move methods,
 * LoadCharacters, SetLight or the chapter-one ink events, and step until the expected stage,
 * curtain position or light intensity shows.
 */
using System.Collections.Generic;
using SELVILIN.Extensions;
using SELVILIN.GGJ;
using UnityEngine.SceneManagement;
using SELVILIN.OWH;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.AI;
using UnityEngine.InputSystem;
using UnityEngine.StandIn;
using Xunit;

namespace SELVILIN.Tests
{
	public class Part019TheatreTests : EngineTest
	{
		/// <summary>
		/// This single parent holds every stage prefab and is kept inactive, so the prefabs never
		/// run. Only their "(Clone)" copies loaded by the theatre do.
		/// </summary>
		private Transform _prefabs;
		private Theater _theater;
		private Curtain _curtain;
		private CharacterLoaderManager _loader;

		/// <summary>A stage prefab registered as the Addressable "Scene{index}": its spawns, and lights on the Beach keys.</summary>
		private GameObject Stage(int pIndex, params (int index, Vector3 at)[] pSpawns)
		{
			_prefabs ??= new GameObject("Prefabs").transform;
			_prefabs.gameObject.SetActive(false);
			var stage = new GameObject("Scene" + pIndex);
			stage.transform.SetParent(_prefabs);
			var spawns = new List<CharacterSpawn>();
			foreach (var (index, at) in pSpawns)
			{
				var spawn = new GameObject("Spawn" + index).AddComponent<CharacterSpawn>();
				// In the tests a spawn with index 0 places the player, and index k places NPC k−1.
				// An index with no matching NPC, like 9, changes nothing the tests check.
				spawn.CharacterIndex = index;
				spawn.transform.position = at;
				spawn.transform.SetParent(stage.transform);
				spawns.Add(spawn);
			}
			stage.AddComponent<TheaterScene>().CharacterSpawns = spawns;
			var lights = new GameObject("Lights").AddComponent<TheatreLights>();
			lights.transform.SetParent(stage.transform);
			lights.spotlights = new List<EnumSpotlightPair>();
			foreach (ETheatreLights key in System.Enum.GetValues(typeof(ETheatreLights)))
			{
				var spot = new GameObject(key.ToString()).AddComponent<Light>();
				// Every spot starts dark and prefers intensity 30 with fade 1; the spotlight test
				// checks both values.
				spot.intensity = 0;
				spot.transform.SetParent(lights.transform);
				// All spots hang at (0,10,0), so the player-following spot aims along the player's
				// position minus (0,10,0).
				spot.transform.position = new Vector3(0, 10, 0);
				lights.spotlights.Add(new EnumSpotlightPair { key = key, value = spot.gameObject, preferedIntensity = 30, preferedFade = 1 });
			}
			// The name matches the one the theatre loads for stage pIndex.
			Addressables.Register("Scene" + pIndex, stage);
			return stage;
		}

		private static OWHPlayerCharacter Player()
		{
			var volume = Scene.Add<UnityEngine.Rendering.Volume>();
			volume.sharedProfile = ScriptableObject.CreateInstance<UnityEngine.Rendering.VolumeProfile>();
			// Set fills private fields by name: an inventory with a parent for carried items, and
			// a Volume holding a fresh profile.
			return Scene.Add<OWHPlayerCharacter>("Player").Set("_inventory", new OWHInventory().Set("_itemsParent", new GameObject("Carried"))).Set("_volumeProfile", volume);
		}

		/// <summary>
		/// Builds the theatre's scene objects while loading. The player goes under PlayerFolder,
		/// and pNpcs NavMeshAgent NPCs go under NPCFolder. It then adds a curtain and a camera
		/// manager and connects them to the Theater.
		/// </summary>
		private void Theater(int pNpcs = 2)
		{
			using (Engine.Loading())
			{
				_theater = Scene.Add<Theater>();
				_loader = _theater.gameObject.AddComponent<CharacterLoaderManager>();
				_loader.PlayerFolder = new GameObject("PlayerFolder");
				_loader.PlayerFolder.transform.SetParent(_theater.transform);
				Player().transform.SetParent(_loader.PlayerFolder.transform);
				_loader.NPCFolder = new GameObject("NPCFolder");
				_loader.NPCFolder.transform.SetParent(_theater.transform);
				for (int i = 0; i < pNpcs; i++)
				{
					var npc = new GameObject("NPC" + i);
					npc.transform.SetParent(_loader.NPCFolder.transform);
					npc.AddComponent<NavMeshAgent>();
				}
				_curtain = Scene.Add<Curtain>();
				_curtain.Transforms = new List<Transform> { new GameObject("Open").transform, new GameObject("Closed").transform };
				// Open is at the origin and Closed is 5 below, so the curtain at zero means open
				// and at (0,-5,0) means closed.
				_curtain.Transforms[1].position = new Vector3(0, -5, 0);
				var cameras = Scene.Add<CameraManager>();
				cameras.mainCamera = Scene.Add<Camera>();
				cameras.mainTransform = new GameObject("Main").transform;
				cameras.sceneChangementTransform = new GameObject("Change").transform;
				_theater.characterLoaderManager = _loader;
				_theater.Curtain = _curtain;
				_theater.CameraManager = cameras;
			}
			Engine.Step();
		}

		[Fact]
		public void ShowOpensOnStageZeroAndTheRightKeyChangesTheStageBehindTheClosedCurtain()
		{
			Stage(0, (0, new Vector3(1, 0, 0)));
			Stage(1, (1, new Vector3(2, 0, 0)));
			Theater();

			_theater.StartShow();
			// StartShow raises IsLoading at once, before any frame runs.
			Assert.True(_theater.IsLoading);
			Assert.True(Engine.RunUntil(() => !_theater.IsLoading, 10));
			Assert.Equal("Scene0(Clone)", _theater.currentScene.name);
			Assert.True(Engine.RunUntil(() => _curtain.transform.position == Vector3.zero, 200));
			// This pins the curtain's full opening to about three seconds of Time.time after the
			// show starts.
			Assert.InRange(Time.time, 2.9f, 3.2f);

			// A single frame of the right arrow is enough to start the move to the next stage.
			DeviceInput.Press("<Keyboard>/rightArrow");
			Engine.Step();
			DeviceInput.Release("<Keyboard>/rightArrow");
			Assert.True(Engine.RunUntil(() => _theater.currentScene.name == "Scene1(Clone)", 150));
			// The curtain is still closed when the new stage appears, so the swap happens behind
			// it.
			Assert.Equal(new Vector3(0, -5, 0), _curtain.transform.position);
			// One TheaterScene left under the theatre means the old stage clone is gone.
			Assert.Single(_theater.GetComponentsInChildren<TheaterScene>());
			// Stage 1's only spawn has index 1, which shows NPC0.
			Assert.True(_loader.NPCFolder.transform.GetChild(0).gameObject.activeSelf);
		}

		[Fact]
		public void StageBoundsItsIndexAndIgnoresMovesDuringATransition()
		{
			Stage(0);
			Stage(3);
			Theater();
			_theater.StartShow();
			Engine.RunUntil(() => _curtain.transform.position == Vector3.zero, 300);

			// Only stages 0 and 3 exist. Index 9 lands on Scene3, and the GoToPreviousScene that
			// follows during the transition is dropped.
			_theater.GoToScene(9);
			_theater.GoToPreviousScene();
			Assert.True(Engine.RunUntil(() => _theater.currentScene != null && _theater.currentScene.name == "Scene3(Clone)" && !_theater.IsLoading, 300));
			// From the last stage a further move starts nothing: after 150 frames the curtain is
			// still open and the stage unchanged.
			_theater.GoToNextScene();
			Engine.Step(150);
			Assert.Equal(new Vector3(0, 0, 0), _curtain.transform.position);
			Assert.Equal("Scene3(Clone)", _theater.currentScene.name);
		}

		[Fact]
		public void ActorsArePlacedOnTheirSpawnsAndOtherNpcsHidden()
		{
			Theater(3);
			// Spawn 0 places the player, spawn 2 places NPC1, and spawn 9 matches no NPC.
			var stage = Stage(1, (0, new Vector3(1, 0, 2)), (2, new Vector3(-3, 0, 0)), (9, Vector3.one)).GetComponent<TheaterScene>();

			_loader.LoadCharacters(stage);

			Transform player = _loader.PlayerFolder.transform.GetChild(0), npcs = _loader.NPCFolder.transform;
			Assert.Equal(new Vector3(1, 0, 2), player.position);
			Assert.Equal(new Vector3(-3, 0, 0), npcs.GetChild(1).position);
			// Only the NPC named by a spawn stays active; the others are hidden.
			Assert.Equal(new[] { false, true, false }, new[] { npcs.GetChild(0).gameObject.activeSelf, npcs.GetChild(1).gameObject.activeSelf, npcs.GetChild(2).gameObject.activeSelf });
			Assert.True(npcs.GetChild(1).GetComponent<NavMeshAgent>().enabled);

			// A travel puts the player and the NPC under a location's spot; the next stage still finds them.
			Transform spot = new GameObject("Spot").transform, npc = npcs.GetChild(1);
			player.SetParent(spot);
			npc.SetParent(spot);
			player.position = npc.position = Vector3.zero;
			_loader.LoadCharacters(stage);
			Assert.Equal((new Vector3(1, 0, 2), new Vector3(-3, 0, 0)), (player.position, npc.position));
		}

		[Fact]
		public void SpotlightsFadeToTheirIntensityAndTheBeachSpotFollowsThePlayer()
		{
			Stage(0, (0, new Vector3(4, 0, 0)));
			Theater();
			_theater.StartShow();
			Engine.RunUntil(() => !_theater.IsLoading, 10);
			var lights = _theater.currentScene.GetComponentInChildren<TheatreLights>();
			Light fishnet = lights.transform.Find("BeachFishnet").GetComponent<Light>();

			_theater.SetLight(ETheatreLights.BeachFishnet, true);
			Engine.Step(25);
			// After 25 frames the light is still fading toward its preferred 30.
			Assert.InRange(fishnet.intensity, 20f, 29.9f);
			Engine.Step(30);
			Assert.Equal(30f, fishnet.intensity);
			_theater.SetLight(ETheatreLights.BeachFishnet, false);
			Engine.Step(55);
			// Turning a light off fades it back to exactly 0.
			Assert.Equal(0f, fishnet.intensity);

			Transform follow = lights.transform.Find("BeachFollowPlayer");
			// The follow spot at (0,10,0) faces the player spawned at (4,0,0), along (4,-10,0).
			Assert.True(Vector3.Angle(follow.forward, new Vector3(4, -10, 0)) < 0.1f);
		}
	
		/// <summary>
		/// Builds pCount disabled box colliders named pName plus an index under the stage, so
		/// Choice1's first collider is "Choice10".
		/// </summary>
		private static Collider[] Colliders(GameObject pStage, string pName, int pCount)
		{
			var colliders = new Collider[pCount];
			for (int i = 0; i < pCount; i++)
			{
				colliders[i] = new GameObject(pName + i).AddComponent<BoxCollider>();
				colliders[i].enabled = false;
				colliders[i].transform.SetParent(pStage.transform);
			}
			return colliders;
		}

		[Fact]
		public void InkEventsOpenTheCurtainLightTheChoicesChangeTheSceneAndEndTheGame()
		{
			var game = Part019FlowTests.Started();
			GameObject beachStage = Stage(0, (0, Vector3.zero)), reefStage = Stage(1);
			var inTree = new GameObject("CoconutInTree");
			var onGround = new GameObject("CoconutOnGround");
			onGround.SetActive(false);
			inTree.transform.SetParent(beachStage.transform);
			onGround.transform.SetParent(beachStage.transform);
			var beach = beachStage.AddComponent<Beach>();
			beach.Choice1Colliders = Colliders(beachStage, "Choice1", 2);
			beach.Choice2Colliders = Colliders(beachStage, "Choice2", 1);
			beach.Set("_coconutInTree", inTree).Set("_coconutOnGround", onGround).Set("_coconutColliders", Colliders(beachStage, "Coconut", 1));
			var reef = reefStage.AddComponent<Reef>();
			reef.Choice3Colliders = Colliders(reefStage, "Choice3", 1);
			reef.Choice4Colliders = Colliders(reefStage, "Choice4", 1);
			Theater();
			// The event manager is pointed at this test's theatre, so the ink events act on the
			// stages built here.
			GGJCh1EventManager events = game.Events.Set("_theaterScene", _theater);
			// Invokes the named event and returns its task, so a test can wait for it to complete
			// or ignore it.
			System.Threading.Tasks.Task Ink(string pEvent) => events.InvokeEventReflexivityAsync(pEvent);
			Light Spot(string pName) => _theater.currentScene.transform.Find("Lights/" + pName).GetComponent<Light>();

			var curtain = Ink("OpenCurtain");
			Assert.True(Engine.RunUntil(() => curtain.IsCompleted, 20));
			Assert.Equal("Scene0(Clone)", _theater.currentScene.name);
			Ink("ActivateChoice1");
			Engine.Step(60);
			Transform stage = _theater.currentScene.transform;
			Assert.True(stage.Find("Choice10").GetComponent<Collider>().enabled && stage.Find("Choice11").GetComponent<Collider>().enabled);
			Assert.Equal(30f, Spot("BeachFishnet").intensity);
			Ink("ActivateChoice2");
			Ink("TakeCoconut");
			Engine.Step(60);
			// Taking the coconut moves the story progression to MURDER.
			Assert.Equal(StoryScene.MURDER, game.Progression.CurrentScene);
			// ActivateChoice2 turns the fishnet spot off and lights the coconut-tree spot.
			Assert.Equal((0f, 30f), (Spot("BeachFishnet").intensity, Spot("BeachCoconutTree").intensity));
			Assert.True(stage.Find("Choice20").GetComponent<Collider>().enabled);
			// TakeCoconut hides the coconut in the tree, shows the one on the ground and disables
			// the coconut's collider.
			Assert.Equal((false, true, false), (stage.Find("CoconutInTree").gameObject.activeSelf, stage.Find("CoconutOnGround").gameObject.activeSelf, stage.Find("Coconut0").GetComponent<Collider>().enabled));

			Ink("GoToReefScreen");
			Assert.True(Engine.RunUntil(() => _theater.currentScene.name == "Scene1(Clone)", 200));
			Ink("ActivateChoice4");
			// This is checked with no frames stepped, so ActivateChoice4 sets the progression
			// before it returns.
			Assert.Equal(StoryScene.ReefPlank, game.Progression.CurrentScene);
			Assert.Equal((false, true), (_theater.currentScene.transform.Find("Choice30").GetComponent<Collider>().enabled, _theater.currentScene.transform.Find("Choice40").GetComponent<Collider>().enabled));
			Engine.Step(60);
			// Every stage has a spot for each key, so the reef clone also has a BeachCoconutTree
			// spot, and ActivateChoice4 lights it.
			Assert.Equal(30f, Spot("BeachCoconutTree").intensity);
			_theater.SetLight(ETheatreLights.BeachCoconutTree, false);
			Engine.Step(60);
			Ink("ActivateChoice3");
			Engine.Step(60);
			// ActivateChoice3 enables Choice3's collider and relights the spot that was turned off
			// just before.
			Assert.Equal((true, 30f), (_theater.currentScene.transform.Find("Choice30").GetComponent<Collider>().enabled, Spot("BeachCoconutTree").intensity));

			Engine.RegisterScene("MainMenu", scene => { });
			Ink("EndGame");
			Engine.Step(5);
			// EndGame alone does not reach the main menu within five frames; the menu loads only
			// after the game window is closed.
			Assert.NotEqual("MainMenu", SceneManager.GetActiveScene().name);
			var close = game.Window.Close();
			Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 200));
		}
	}
}
