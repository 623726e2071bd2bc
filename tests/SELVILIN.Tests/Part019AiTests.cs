/*
 * Checks patrol, enemy and follower AI and off-mesh-link crossing by stepping the engine and
 * watching positions, states and elapsed time. Path builds a PatrolPath from point positions, each
 * PatrolPoint waiting 0.2 s. Patroller puts an AgentPatrol in sequential order on an AI character
 * built by Part006CharacterTests. Jumper sends a NavMeshAgent across an OffMeshLink with a chosen
 * AgentLinkMover method, recording its height each frame, so two tests can compare the parabola
 * and ground crossings.
 */
using System.Collections.Generic;
using System.Linq;
using Gamekit3D;
using SELVILIN.AI;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.StandIn;
using Xunit;

namespace SELVILIN.Tests
{
	public class Part019AiTests : EngineTest
	{
		/// <summary>A path of points placed at the positions, each with its arrival behaviour.</summary>
		private static PatrolPath Path(params Vector3[] pPoints)
		{
			var path = Scene.Add<PatrolPath>();
			// The index names the points Point0, Point1 and so on, in argument order.
			var points = pPoints.Select((p, i) =>
			{
				var point = Scene.Add<PatrolPoint>("Point" + i).Set("_timeOnPoint", 0.2f);
				point.transform.position = p;
				return point;
			}).ToArray();
			// The points are written straight into the PatrolPoints backing field, and their array
			// order is the order a sequential patrol follows.
			return path.Set("<PatrolPoints>k__BackingField", points);
		}

		private static AgentPatrol Patroller(PatrolPath pPath, Vector3 pAt)
		{
			var ai = Part006CharacterTests.Character<AICharacterController>(pAt, "Guard");
			using (Engine.Loading())
				return ai.gameObject.AddComponent<AgentPatrol>().Set("_patrolPath", pPath).Set("_nextPatrol", AgentPatrol.PatrolBehavior.Sequential);
		}

		[Fact]
		public void PatrolRejoinsTheClosestPointThenGoesOnInOrderUntilStopped()
		{
			// From the origin, the distances are 6, 2 and sqrt(13) ≈ 3.6. The guard should
			// therefore rejoin (2,0,0) first, then go on to the next in order, (2,0,3), rather
			// than wrapping back to (6,0,0).
			var path = Path(new Vector3(6, 0, 0), new Vector3(2, 0, 0), new Vector3(2, 0, 3));
			var patrol = Patroller(path, Vector3.zero);
			Engine.Step();

			patrol.IsPatrolling = true;
			Assert.True(Engine.RunUntil(() => patrol.transform.position == new Vector3(2, 0, 0), 200));
			Assert.True(Engine.RunUntil(() => patrol.transform.position == new Vector3(2, 0, 3), 300));
			// Once IsPatrolling is false, a single frame must clear the NavMeshAgent's path.
			patrol.IsPatrolling = false;
			Engine.Step();
			Assert.False(patrol.GetComponent<NavMeshAgent>().hasPath);
		}

		[Fact]
		public void LeftTurnGoesLeftAndBackRightTurnGoesRightAndBack()
		{
			var path = Path(new Vector3(2, 0, 0));
			path.PatrolPoints[0].Set("_rotationBehavior", PatrolPoint.DestinationBehavior.RotateLeft).Set("_timeBehavior", PatrolPoint.TimeBehavior.DoThenWait);
			var guard = new GameObject("Guard").transform;
			// Applies the point's behaviour to a bare transform and steps until its task
			// completes. Each frame's yaw is stored via DeltaAngle in -180..180, so left turns
			// read negative.
			System.Collections.Generic.List<float> Turn()
			{
				var angles = new System.Collections.Generic.List<float>();
				var turn = path.PatrolPoints[0].ApplyBehavior(guard);
				while (!turn.IsCompleted) { Engine.Step(); angles.Add(Mathf.DeltaAngle(0, guard.eulerAngles.y)); }
				return angles;
			}
			var yaws = Turn();

			// Left turn: the yaw reaches about -90, never goes meaningfully positive, and ends
			// back near 0.
			Assert.InRange(yaws.Min(), -91f, -89f);
			Assert.InRange(yaws.Max(), -0.01f, 0.5f);
			Assert.InRange(Mathf.Abs(yaws.Last()), 0f, 0.5f);

			// The same point is reused with only the rotation switched, so the right turn should
			// peak near +90.
			path.PatrolPoints[0].Set("_rotationBehavior", PatrolPoint.DestinationBehavior.RotateRight);
			Assert.InRange(Turn().Max(), 89f, 91f);
		}

		[Fact]
		public void EnemyAlertsOnSightHuntsAfterASecondAndGoesBackToPatrolWhenLostFarAway()
		{
			var path = Path(new Vector3(-3, 0, 0));
			var patrol = Patroller(path, Vector3.zero);
			var player = new GameObject("Player").transform;
			// The player is 6 units away, inside the 8-unit detection radius, so a single frame
			// should raise Alert.
			player.position = new Vector3(6, 0, 0);
			BaseEnemy enemy;
			using (Engine.Loading())
				enemy = patrol.gameObject.AddComponent<BaseEnemy>().Set("_playerTransform", player).Set("_agentPatrol", patrol)
					.Set("_playerScanner", new TargetScanner { detectionRadius = 8 });
			Engine.Step();

			Assert.Equal(BaseEnemy.AIBehavior.Alert, enemy.Behavior);
			Assert.True(Engine.RunUntil(() => enemy.Behavior == BaseEnemy.AIBehavior.Hunt, 60));
			// Time.time counts from scene start, so Hunt is expected after about one second of
			// sight.
			Assert.InRange(Time.time, 0.9f, 1.1f);
			Engine.Step(20);
			Assert.True(Vector3.Distance(enemy.transform.position, player.position) < 5.5f);
			// Once in reach it attacks, and it chases again when the prey steps away.
			Assert.True(Engine.RunUntil(() => Vector3.Distance(enemy.transform.position, player.position) < 1.5f, 300));
			// The prey steps 3 units aside, and the enemy must close in to within 1.5 again.
			player.position += new Vector3(0, 0, 3);
			Assert.True(Engine.RunUntil(() => Vector3.Distance(enemy.transform.position, player.position) < 1.5f, 300));

			// At 40 units the player is far outside the 8-unit radius. The enemy is expected to
			// give up 1.5 to 2.05 s later, resume patrolling and walk to the only point at
			// (-3,0,0).
			player.position = new Vector3(40, 0, 0);
			float lost = Time.time;
			Assert.True(Engine.RunUntil(() => enemy.Behavior == BaseEnemy.AIBehavior.Patrol, 300));
			Assert.InRange(Time.time - lost, 1.5f, 2.05f);
			Assert.True(patrol.IsPatrolling);
			Assert.True(Engine.RunUntil(() => enemy.transform.position == new Vector3(-3, 0, 0), 400));
		}

		[Fact]
		public void FollowerTakesASlotNextToTheTargetAndLeavesItOnceLostOutOfRange()
		{
			var target = Scene.Add<TargetDistributor>("Player");
			var follower = Scene.Add<TargetBehavior>("Chomper").Set("_targetTransform", target.transform)
				.Set("_playerScanner", new TargetScanner { detectionRadius = 6 });
			follower.timeToStopPursuit = 0.5f;
			// At (3,0,4) the follower is 5 units from the target at the origin, inside radius 6,
			// and it faces the target.
			follower.transform.position = new Vector3(3, 0, 4);
			follower.transform.forward = new Vector3(-3, 0, -4);
			Engine.Step();

			follower.FindTarget();
			follower.StartPursuit();
			Assert.Single(target.Followers);
			// (0.54,0,0.72) is 0.9 times the unit direction (0.6,0,0.8) from the target toward the
			// follower.
			Assert.True(Vector3.Distance(new Vector3(0.54f, 0, 0.72f), follower.followerData.requiredPoint) < 1e-4f);

			target.transform.position = new Vector3(0, 0, -20);
			// The target moves to (0,0,-20), which is sqrt(9+576) ≈ 24.2 units away and out of
			// range. FindTarget is called every frame, and the slot is expected to be freed
			// between 0.5 and 0.6 s, matching timeToStopPursuit.
			Assert.True(Engine.RunUntil(() => { follower.FindTarget(); return target.Followers.Count == 0; }, 60));
			Assert.InRange(Time.time, 0.5f, 0.6f);
		}
	
		/// <summary>An agent at the origin sent to (6,0,0) over a link from (2,0,0) to (4,0,0), its crossing heights kept.</summary>
		private static (NavMeshAgent, List<float>) Jumper(OffMeshLinkMoveMethod pMethod)
		{
			var link = Scene.Add<OffMeshLink>();
			(link.startTransform, link.endTransform) = (new GameObject("Start").transform, new GameObject("End").transform);
			link.startTransform.position = new Vector3(2, 0, 0);
			link.endTransform.position = new Vector3(4, 0, 0);
			var agent = Scene.Add<NavMeshAgent>("Agent");
			agent.gameObject.AddComponent<AgentLinkMover>().Set("_method", pMethod);
			// The step lets the link, the agent and the mover start before the destination is set.
			Engine.Step();
			agent.SetDestination(new Vector3(6, 0, 0));
			var heights = new List<float>();
			// The loop is capped at 300 frames so a stuck agent still ends it. Each height is read
			// after its frame.
			while (agent.transform.position != new Vector3(6, 0, 0) && heights.Count < 300) { Engine.Step(); heights.Add(agent.transform.position.y); }
			return (agent, heights);
		}

		[Fact]
		public void AgentJumpsALinkOnAParabolaTwoUnitsHighThenWalksOn()
		{
			var (agent, heights) = Jumper(OffMeshLinkMoveMethod.Parabola);
			Assert.Equal(new Vector3(6, 0, 0), agent.transform.position);
			// A parabola peaking just under 2 units, spread over 20 to 26 airborne frames, is
			// expected between the link ends.
			Assert.InRange(heights.Max(), 1.9f, 2f);
			Assert.InRange(heights.Count(h => h > 0), 20, 26);
			Assert.False(agent.isOnOffMeshLink);
		}

		[Fact]
		public void AgentCrossesALinkAtItsSpeedOnTheGroundWithNormalSpeed()
		{
			var (agent, heights) = Jumper(OffMeshLinkMoveMethod.NormalSpeed);
			Assert.Equal(new Vector3(6, 0, 0), agent.transform.position);
			// With NormalSpeed the agent never leaves y = 0. The test also expects the agent's own
			// automatic link traversal to be off.
			Assert.Equal(0f, heights.Max());
			Assert.False(agent.autoTraverseOffMeshLink);
		}
	}
}
