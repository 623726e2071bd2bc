/*
 * Tests the character controllers on a floor with physics, nav agents and animators. The tests
 * cover walking, running, jumping, agent moves and following, animation-state waits, held items,
 * look-at blending, animation-event sounds and level triggers. Floor, Character, Audio and Zone
 * rebuild prefab and level setups and are reused by other test classes. Movement starts from
 * SetMoove or from tasks returned by the controllers, and progress is measured in frames through
 * Engine.Step and Engine.RunUntil limits. Positions assume the floor top at y = 0 and the default
 * controller radius of 0.5.
 */
using System.Threading.Tasks;
using FMOD.StandIn;
using SELVILIN.Extensions;
using SELVILIN.Story;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.StandIn;
using Xunit;

namespace SELVILIN.Tests
{
	public class Part006CharacterTests : EngineTest
	{
		/// <summary>A 100 m floor whose top is at y = 0.</summary>
		internal static void Floor()
		{
			var floor = new GameObject("Floor").AddComponent<BoxCollider>();
			floor.transform.position = new Vector3(0, -0.5f, 0);
			floor.transform.localScale = new Vector3(100, 1, 100);
		}

		/// <summary>A character as its prefab holds it: a 2 m controller standing on its feet, the agent off,
		/// the obstacle on, an animator in Idle and the animation events' receiver with hand and head bones.</summary>
		internal static T Character<T>(Vector3 pPosition, string pName = "Character") where T : BaseCharacterController
		{
			// Each call adds another floor, so a test with one character needs no separate Floor
			// call.
			Floor();
			using (Engine.Loading())
			{
				var go = new GameObject(pName);
				go.transform.position = pPosition;
				var controller = go.AddComponent<CharacterController>();
				controller.center = new Vector3(0, 1, 0);
				var agent = go.AddComponent<NavMeshAgent>();
				agent.enabled = false;
				var events = go.AddComponent<AnimationUtility>();
				// Bones are parented without keeping world position, so each sits at the
				// character's origin.
				foreach (string bone in new[] { "Hand", "Hand2", "Head" })
					new GameObject(bone).transform.SetParent(go.transform, false);
				// The string keys are the controller's private field names; the animator starts
				// with a single Idle state, to which tests add their own states.
				T character = go.AddComponent<T>().Set("_characterController", controller).Set("_agent", agent)
					.Set("_navMeshObstacle", go.AddComponent<NavMeshObstacle>()).Set("_animator", go.AddComponent<Animator>().AddState("Idle"))
					.Set("_primaryHand", go.transform.Find("Hand")).Set("_secondaryHand", go.transform.Find("Hand2"));
				// Links the animation-event receiver to this controller, so footstep, item and
				// event calls reach it.
				events.Controller = character;
				return character;
			}
		}

		/// <summary>001's audio manager with the footstep, lighter and world parameters the characters use.</summary>
		internal static AudioManager Audio()
		{
			using (Engine.Loading())
				return Part001AudioTests.Audio().Set("_footstepRunDirt", "event:/FOLEY/RunDirt").Set("_lighterFireAudio", "event:/FOLEY/LighterFire")
					.Set("_locationParameter", "Location").Set("_wavesDistanceGlobalParameter", "Waves");
		}

		/// <summary>A zone as the level holds it: a 1 m trigger box, 1 m up, at the given z.</summary>
		private static T Zone<T>(float pZ) where T : Component
		{
			var zone = new GameObject(typeof(T).Name);
			// The box is centred 1 m up so the 2 m controller passes through it; a player moving
			// along +z meets the zones in order of z.
			zone.transform.position = new Vector3(0, 1, pZ);
			zone.AddComponent<BoxCollider>().isTrigger = true;
			return zone.AddComponent<T>();
		}

		/// <summary>A destroyable zone as the story's own (017 StoryTrigger) closes it.</summary>
		public class Gate : DestroyableTrigger { }

		/// <summary>
		/// An IPlayer whose LockInput the position trigger toggles and the test reads back.
		/// </summary>
		public class LockablePlayer : MonoBehaviour, IPlayer
		{
			public bool LockInput { get; set; }
		}

		[Fact]
		public void PlayerFallsToTheFloorThenWalksOrRunsByStick()
		{
			var player = Character<PlayerCharacterController>(new Vector3(0, 0.5f, 0));
			// Starting 0.5 m up, the player must fall and settle at the floor within 20 frames.
			Assert.True(Engine.RunUntil(() => player.IsGrounded && player.transform.position.y < 0.001f, 20));

			// A half stick walks. Over 50 frames the player moves 1 m and the animator plays at
			// speed 1; a full stick then covers 2 m in the same time, running.
			player.SetMoove(new Vector3(0, 0, 0.5f));
			Assert.True(player.IsWalking && !player.IsRunning);
			Engine.Step(50);
			Assert.Equal(1f, player.transform.position.z, 2);
			Assert.Equal(1f, player.Animator.speed, 2);

			player.SetMoove(new Vector3(1, 0, 0));
			Assert.True(player.IsRunning && !player.IsWalking);
			Engine.Step(50);
			Assert.Equal(2f, player.transform.position.x, 2);
			Assert.True(player.transform.forward == Vector3.right);

			// Releasing the stick stands the character still, facing where it last went.
			player.SetMoove(Vector3.zero);
			// A zero stick clears both flags but keeps the last facing.
			Assert.False(player.IsWalking || player.IsRunning);
			Assert.True(player.transform.forward == Vector3.right);
		}

		[Theory]
		[InlineData(true, false)]
		[InlineData(false, false)]
		[InlineData(false, true)]
		public void JumpRisesAfterTheWarmUpAndLandsAfterTheJump(bool pWalking, bool pAi)
		{
			BaseCharacterController player = pAi ? Character<AICharacterController>(Vector3.zero) : Character<PlayerCharacterController>(Vector3.zero);
			player.Animator.AddState("unarmed jump warmup", 0.2f).AddState("unarmed jump", 0.5f)
				.AddTransition("Idle", "unarmed jump warmup", "Jump", duration: 0).AddTransition("unarmed jump warmup", "unarmed jump")
				.AddTransition("unarmed jump", "Idle");
			Engine.Step();
			// Only the player accepts a stick, and no data row pairs walking with the AI.
			if (pWalking) ((PlayerCharacterController)player).SetMoove(new Vector3(0, 0, 0.5f));
			player.Jump();

			// During the 0.2 s warm-up the character stays on the ground; it then peaks between
			// 0.2 and 0.3 m and lands.
			Engine.Step(8);
			Assert.Equal(0f, player.transform.position.y);
			float top = 0f;
			Assert.True(Engine.RunUntil(() => (top = Mathf.Max(top, player.transform.position.y)) > 0.1f && player.transform.position.y < 0.001f, 100));
			Assert.InRange(top, 0.2f, 0.3f);
			Engine.Step();
			Assert.True(player.IsGrounded);
		}

		[Fact]
		public void AgentRunsToTheSpotTurnsAsItAndHandsBackToTheObstacle()
		{
			var ai = Character<AICharacterController>(Vector3.zero);
			var spot = new GameObject("Spot").transform;
			spot.position = new Vector3(4, 0, 0);
			spot.forward = Vector3.back;
			Engine.Step();

			// The true argument runs: the agent takes over at speed 8 and the obstacle is turned
			// off.
			Task move = ai.MoveAndSetRotation(spot, true);
			var agent = ai.GetComponent<NavMeshAgent>();
			Assert.True(ai.IsRunning && agent.enabled && !ai.GetComponent<NavMeshObstacle>().enabled);
			Assert.Equal(8f, agent.speed);
			Assert.True(Engine.RunUntil(() => move.IsCompleted, 40));
			// The character ends exactly on the spot, facing its forward, with the agent off, the
			// obstacle back on and running cleared.
			Assert.Equal(spot.position, ai.transform.position);
			Assert.True(ai.transform.forward == Vector3.back);
			Assert.True(!agent.enabled && ai.GetComponent<NavMeshObstacle>().enabled && !ai.IsRunning);

			// A destination 5 cm from where the character stands is refused.
			Assert.False(ai.SetAgentDestination(spot.position + new Vector3(0.05f, 0, 0)));
		}

		[Fact]
		public void PlayerJumpDuringAnAgentWalkOnlyStopsTheWalk()
		{
			var player = Character<PlayerCharacterController>(Vector3.zero);
			player.Animator.AddState("unarmed jump warmup").AddTransition("Idle", "unarmed jump warmup", "Jump", duration: 0);
			Engine.Step();
			Task walk = player.WaitGoToDestination(new Vector3(0, 0, 5), false);
			Engine.Step(5);
			// Jumping during an agent walk ends the walk task, turns the agent off and leaves the
			// character idle.
			player.Jump();
			Engine.Step(5);

			Assert.True(walk.IsCompleted);
			Assert.False(player.GetComponent<NavMeshAgent>().enabled);
			Assert.True(player.IsIdle);
		}

		[Fact]
		public void FollowerRunsWhenFarParksNearAndRestoresItsStoppingDistance()
		{
			var ai = Character<AICharacterController>(Vector3.zero);
			var leader = new GameObject("Leader").transform;
			leader.position = new Vector3(10, 0, 0);
			Engine.Step();

			// A leader 10 m away makes the follower run, then park 0.8 to 1 m short of it.
			ai.Follow(leader);
			Engine.Step();
			Assert.True(ai.IsRunning);
			Assert.True(Engine.RunUntil(() => !ai.IsRunning && !ai.IsWalking, 200));
			Assert.InRange(Vector3.Distance(ai.transform.position, leader.position), 0.8f, 1f);

			// A 2 m step by the leader only makes the follower walk.
			leader.position = new Vector3(12, 0, 0);
			Engine.Step(2);
			Assert.True(ai.IsWalking);
			// StopFollow must turn the agent off and put its stopping distance back to 0.
			ai.StopFollow();
			var agent = ai.GetComponent<NavMeshAgent>();
			Assert.True(Engine.RunUntil(() => !agent.enabled, 60));
			Assert.Equal(0f, agent.stoppingDistance);
		}

		[Fact]
		public void FollowingAnotherTargetReleasesAFollowerParkedOnTheFirst()
		{
			var ai = Character<AICharacterController>(Vector3.zero);
			var first = new GameObject("First").transform;
			var second = new GameObject("Second").transform;
			first.position = new Vector3(3, 0, 0);
			second.position = new Vector3(0, 0, -6);
			Engine.Step();
			ai.Follow(first);
			Assert.True(Engine.RunUntil(() => !ai.IsWalking && !ai.IsRunning, 100));

			// Following a new target 6 m behind must release the follower parked on the first and
			// make it run again.
			ai.Follow(second);
			Assert.True(Engine.RunUntil(() => ai.IsRunning, 60));
			Assert.True(Engine.RunUntil(() => Vector3.Distance(ai.transform.position, second.position) <= 1f, 200));
		}

		[Fact]
		public void AnimationCommandsWaitForTheirStates()
		{
			var ai = Character<AICharacterController>(Vector3.zero);
			// Each command's task ends only when its state has played: 0.3 s for the attack and
			// kick, and 0.5 s for dying.
			ai.Animator.AddState("MeleeAttack", 0.3f).AddState("FrontKick", 0.3f).AddState("Dying", 0.5f).AddState("Walking")
				.AddTransition("Idle", "MeleeAttack", "Attack", duration: 0).AddTransition("MeleeAttack", "Idle", duration: 0)
				.AddTransition("Idle", "FrontKick", "Kick", duration: 0).AddTransition("FrontKick", "Idle", duration: 0)
				.AddTransition("Idle", "Walking", "IsWalking", true).AddTransition("Walking", "Idle", "IsWalking", false)
				.AddTransition("Idle", "Dying", "IsDying", true, 0);
			Engine.Step();

			Task attack = ai.MeleeAttack();
			Engine.Step(5);
			// Five frames into the attack, neither the task nor the idle state is reached yet.
			Assert.False(attack.IsCompleted || ai.IsIdle);
			Assert.True(Engine.RunUntil(() => attack.IsCompleted, 30));
			Task kick = ai.Kick();
			Assert.True(Engine.RunUntil(() => kick.IsCompleted, 30));

			ai.SetAnimationParameter("IsWalking", true);
			// Waiting on a parameter-driven transition completes once the animator enters Walking.
			Task walking = ai.WaitAnimatorTransition("Walking");
			Assert.True(Engine.RunUntil(() => walking.IsCompleted, 30));
			ai.SetAnimationParameter("IsWalking", false);
			Task idle = ai.WaitForIdle();
			Assert.True(Engine.RunUntil(() => idle.IsCompleted, 30));

			Task die = ai.WaitDie();
			Engine.Step(15);
			// Fifteen frames are not enough for the 0.5 s dying state.
			Assert.False(die.IsCompleted);
			Assert.True(Engine.RunUntil(() => die.IsCompleted, 30));
		}

		[Fact]
		public void MoveChangedIsRaisedOnEachMoveFlag()
		{
			var player = Character<PlayerCharacterController>(Vector3.zero);
			Engine.Step();
			int changes = 0;
			player.MoveChanged += () => changes++;
			player.SetMoove(new Vector3(0, 0, 0.2f));
			player.ResetMoove();
			// One SetMoove followed by ResetMoove is expected to raise four changes, one for each
			// move flag that changes.
			Assert.Equal(4, changes);
		}

		[Fact]
		public void HeldItemsDrawOnTheirLayerAndSpawnInTheHandOnTheEvent()
		{
			var player = Character<PlayerCharacterController>(Vector3.zero);
			// The draw states live on layer 1 and are driven by IsDraw, so drawing does not
			// disturb the Idle layer.
			player.Animator.AddState("Empty", layer: 1).AddState("Draw", 0.3f, 1).AddState("Held", layer: 1).AddState("UnDraw", 0.3f, 1)
				.AddTransition("Empty", "Draw", "IsDraw", true, 0, 1).AddTransition("Draw", "Held", duration: 0, layer: 1)
				.AddTransition("Held", "UnDraw", "IsDraw", false, 0, 1).AddTransition("UnDraw", "Empty", duration: 0, layer: 1);
			Engine.Step();
			var sword = new CharacterHandedItem(new SpawnedItem(new GameObject("Sword"), new Vector3(0, 0.1f, 0), Quaternion.identity), HandedType.Primary, HandedAnimationType.OneHanded);
			var shield = new CharacterHandedItem(new SpawnedItem(new GameObject("Shield"), Vector3.zero, Quaternion.identity), HandedType.Secondary, HandedAnimationType.OneHanded);
			var events = player.GetComponent<AnimationUtility>();

			Task draw = player.ChangeHandedItem(sword, true);
			Assert.True(Engine.RunUntil(() => draw.IsCompleted, 40));
			// Changing the second hand waits for its own draw, so the task is not done at once.
			Task second = player.ChangeHandedItem(shield, false);
			Assert.False(second.IsCompleted);
			Assert.True(Engine.RunUntil(() => second.IsCompleted, 40));
			// The event spawns each item under its hand bone with its local offset: primary to
			// Hand, secondary to Hand2.
			events.InstantiedHandedItem();
			Assert.Equal((player.transform.Find("Hand"), new Vector3(0, 0.1f, 0)), (sword.Item.Instance.transform.parent, sword.Item.Instance.transform.localPosition));
			Assert.Same(player.transform.Find("Hand2"), shield.Item.Instance.transform.parent);

			var spear = new CharacterHandedItem(new SpawnedItem(new GameObject("Spear"), Vector3.zero, Quaternion.identity), HandedType.Both, HandedAnimationType.Spear);
			// A two-handed item completes at once, takes the primary hand and empties the
			// secondary.
			Task both = player.ChangeHandedItem(spear, false);
			Assert.True(both.IsCompleted);
			Assert.Equal((spear, (CharacterHandedItem)null), (player.PrimaryHanded, player.SecondaryHanded));
			GameObject spawned = sword.Item.Instance;
			events.InstantiedHandedItem();
			// Destroying removes the spear's instance after a frame but leaves the sword spawned
			// earlier.
			events.DestroyHandedItem();
			Engine.Step();
			Assert.True(spear.Item.Instance == null && spawned != null);
		}

		[Fact]
		public void LookAtFadesInBlendsBetweenTargetsAndFadesOut()
		{
			var ai = Character<AICharacterController>(Vector3.zero);
			var a = new GameObject("A").transform;
			var b = new GameObject("B").transform;
			a.position = new Vector3(0, 1, 4);
			b.position = new Vector3(4, 1, 0);
			Engine.Step();

			ai.LookTransform = a;
			Engine.Step(2);
			// Two frames after a target is set, look-at is at full weight on that target.
			Assert.Equal((1f, a.position), ai.Animator.LookAt());
			ai.LookTransform = b;
			Engine.Step(24);
			// Blending from A to B, x reaches about 2, halfway from 0 to 4, after 24 frames, and B
			// itself 30 frames later.
			Assert.Equal(2f, ai.Animator.LookAt().position.x, 0);
			Engine.Step(30);
			Assert.Equal(b.position, ai.Animator.LookAt().position);

			ai.LookTransform = null;
			Engine.Step(25);
			// Clearing the target fades the weight to about half in 25 frames; the test then
			// expects the property to read null within 40 more.
			Assert.Equal(0.5f, ai.Animator.LookAt().weight, 1);
			Assert.True(Engine.RunUntil(() => ai.LookTransform == null, 40));
		}

		[Fact]
		public void AnimationEventsPlayStepsByGroundAndSoundsAndInvokeTheirEvents()
		{
			AudioManager audio = Audio();
			var player = Character<PlayerCharacterController>(Vector3.zero);
			Engine.Step();
			var events = player.GetComponent<AnimationUtility>();
			int invoked = 0;
			var hook = new UnityEvent();
			hook.AddListener(() => invoked++);
			// Index 0 holds no event, so InvokeEvent(1) reaches the hook.
			events.Set("_event", new[] { null, hook });

			player.Ground = GroundedLivingController.GroundType.Grass;
			// The footstep event follows the ground type; with no ground and a running stick it
			// falls back to the run-on-dirt event set in Audio.
			events.PlayFootStepEvent();
			Assert.NotNull(Device.Last("event:/FOLEY/WalkGrass"));
			player.Ground = GroundedLivingController.GroundType.None;
			player.SetMoove(Vector3.forward);
			events.PlayFootStepEvent();
			Assert.NotNull(Device.Last("event:/FOLEY/RunDirt"));
			events.PlayLighterFire();
			Assert.NotNull(Device.Last("event:/FOLEY/LighterFire"));
			events.InvokeEvent(1);
			Assert.Equal(1, invoked);
		}

		[Fact]
		public void RunningThroughZonesSetsTheirSoundsDestroysTheGateAndPicksUpTheTerrain()
		{
			AudioManager audio = Audio();
			var player = Character<PlayerCharacterController>(Vector3.zero);
			// The zones sit at z 2, 4, 6 and 8, and 250 frames of running carry the player through
			// all of them.
			Zone<Biome>(2).Set("_sound", AudioManager.SoundLocation.Crypt);
			Zone<WaveDistanceTrigger>(4).Set("_waveDistance", 30f);
			var wall = new GameObject("Wall");
			Gate gate = Zone<Gate>(6).Set("_toDestroyOnTriggerGo", new[] { wall });
			gate.DestroyOnTrigger = true;
			Terrain terrain = Zone<Terrain>(8);
			int entered = 0;
			var onTerrain = terrain.gameObject.AddComponent<BaseTrigger>();
			onTerrain.OnTrigger = new UnityEvent<PlayerCharacterController>();
			onTerrain.OnTrigger.AddListener(p => entered++);
			Engine.Step();

			player.SetMoove(Vector3.forward);
			Engine.Step(250);
			Assert.Equal((AudioManager.SoundLocation.Crypt, 30f), (audio.Location, audio.WavesDistance));
			// The gate destroys the wall and itself, both then compare equal to null.
			Assert.True(wall == null && gate == null);
			// The terrain becomes the player's ActualTerrain, while its BaseTrigger is expected
			// not to fire.
			Assert.Equal((terrain, 0), (player.ActualTerrain, entered));
		}

		[Fact]
		public void PositionTriggerKeepsTheEntryAndWalksThePlayerBackWithInputLocked()
		{
			var player = Character<PlayerCharacterController>(Vector3.zero);
			var input = player.gameObject.AddComponent<LockablePlayer>();
			var trigger = Zone<PositionTrigger>(3);
			Vector3? entry = null;
			trigger.OnTrigger = new UnityEvent<PlayerCharacterController>();
			// The ??= keeps only the first entry position. A box reaching to z 2.5, met by the 0.5
			// radius, puts that entry near z 2.
			trigger.OnTrigger.AddListener(p => entry ??= p.transform.position);
			Engine.Step();
			player.SetMoove(Vector3.forward);
			Engine.Step(150);
			player.ResetMoove();

			// Input is locked while the player is walked back and unlocked once it stands exactly
			// on the entry.
			trigger.MovePlayerToCapturedPos(player);
			Assert.True(input.LockInput);
			Assert.True(Engine.RunUntil(() => !input.LockInput, 200));
			Assert.True(player.transform.position == entry.Value);
			Assert.InRange(entry.Value.z, 1.9f, 2.1f);
		}

		[Fact]
		public void WalkingIntoACratePushesItButNotAKinematicOne()
		{
			var player = Character<PlayerCharacterController>(Vector3.zero);
			Rigidbody Crate(float x)
			{
				var crate = new GameObject("Crate");
				// The crates' near faces are at z 1.05, so the player's 0.5 radius stops it at
				// about z 0.55.
				crate.transform.position = new Vector3(x, 0.5f, 1.55f);
				crate.AddComponent<BoxCollider>();
				return crate.AddComponent<Rigidbody>();
			}
			Rigidbody loose = Crate(0), kinematic = Crate(-3);
			kinematic.isKinematic = true;
			Engine.Step();

			player.SetMoove(new Vector3(0, 0, 0.5f));
			Engine.Step(40);
			Assert.InRange(player.transform.position.z, 0.54f, 0.56f);
			// The loose crate is pushed forward, while the kinematic one at x −3 keeps zero
			// velocity.
			Assert.True(loose.velocity.z > 0f);
			player.transform.position = new Vector3(-3, 0, 0);
			Engine.Step(40);
			Assert.Equal(Vector3.zero, kinematic.velocity);
		}
	}
}
