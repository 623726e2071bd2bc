using System.Threading.Tasks;
using Controller;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace SELVILIN.Tests
{
	public class Part001CameraTests : EngineTest
	{
		private static GameObject Box(string pName, Vector3 pPosition, int pLayer)
		{
			var box = new GameObject(pName) { layer = pLayer };
			box.transform.position = pPosition;
			box.AddComponent<BoxCollider>();
			return box;
		}

		private static T FirstPerson<T>() where T : FirstPersonCameraController
		{
			var cam = new GameObject("Camera") { tag = "MainCamera" };
			cam.AddComponent<Camera>();
			using (Engine.Loading())
				return new GameObject("Head").AddComponent<T>().Set("_cameraTransform", cam.transform)
					.Set("_lookLayers", (LayerMask)(1 << 8)).Set("_blockingLookLayers", (LayerMask)((1 << 8) | (1 << 9)));
		}

		[Fact]
		public void FirstPersonLookFindsTheNearestLookableObjectUntilStopped()
		{
			var head = FirstPerson<FirstPersonCameraController>();
			// The door sits 1.5 ahead on layer 8, the lookable layer.
			GameObject door = Box("Door", new Vector3(0, 0, 1.5f), 8);
			Task look = head.StartLook(false);
			Engine.Step();
			Assert.Same(door, head.ObjectLooked);

			// A blocker on a layer that is not lookable hides the door; nothing beyond the look distance counts.
			GameObject wall = Box("Wall", new Vector3(0, 0, 0.8f), 9);
			// The wall at 0.8 is on layer 9, which blocks but is not lookable, so nothing is
			// looked at.
			Engine.Step(6);
			Assert.Null(head.ObjectLooked);
			// With the wall moved behind it, the door at 3 is still not looked at, so the look
			// distance lies between 1.5 and 3.
			wall.transform.position = new Vector3(0, 0, 5);
			door.transform.position = new Vector3(0, 0, 3);
			Engine.Step(6);
			Assert.Null(head.ObjectLooked);
			door.transform.position = new Vector3(0, 0, 1.5f);
			Engine.Step(6);
			Assert.Same(door, head.ObjectLooked);

			Task stop = head.StopLook();
			// Stopping completes both the stop task and the look task within 20 frames, and it
			// clears the looked-at object.
			Assert.True(Engine.RunUntil(() => stop.IsCompleted && look.IsCompleted, 20));
			Assert.Null(head.ObjectLooked);

			// Opening and closing within one look update ends the old look; only the new one runs on.
			look = head.StartLook(false);
			Engine.Step();
			head.DoOpenAnimation();
			head.DoCloseAnimation();
			Assert.True(Engine.RunUntil(() => look.IsCompleted, 20));
			stop = head.StopLook();
			Assert.True(Engine.RunUntil(() => stop.IsCompleted, 20));
		}

		[Fact]
		public void FirstPersonPitchIsClampedAndYawTurnsTheBody()
		{
			var head = FirstPerson<FirstPersonCameraController>();
			// The y inputs add up to 85 degrees of pitch, more than the 80 the camera is clamped
			// to. The x input of 30 turns the head's own yaw.
			head.RotateAround(new Vector2(30, -75));
			head.RotateAround(new Vector2(0, -10));
			Assert.Equal(80f, Camera.main.transform.localEulerAngles.x, 2);
			Assert.Equal(30f, head.transform.eulerAngles.y, 2);
		}

		[Fact]
		public void CinemachineFirstPersonZoomsInAndBackFromWhereItWas()
		{
			var head = FirstPerson<CinemachineFPController>();
			var vcam = Scene.Add<CinemachineCamera>();
			// Opening moves the field of view by -20, from 60 to 40, and closing brings it back to
			// 60.
			head.Set("_cinemachineCamera", vcam).Set("_openZoomValue", -20f).Set("_openDuration", 0.2f).Set("_openAnimationCurve", AnimationCurve.Linear(0, 0, 1, 1));

			Task open = head.DoOpenAnimation();
			Assert.True(Engine.RunUntil(() => open.IsCompleted, 30));
			Assert.Equal(40f, vcam.Lens.FieldOfView, 3);
			Task close = head.DoCloseAnimation();
			Assert.True(Engine.RunUntil(() => close.IsCompleted, 30));
			Assert.Equal(60f, vcam.Lens.FieldOfView, 3);

			// Closed halfway through the open: back to 60 in the time already spent.
			open = head.DoOpenAnimation();
			Engine.Step(5);
			close = head.DoCloseAnimation();
			Assert.True(Engine.RunUntil(() => close.IsCompleted && open.IsCompleted, 8));
			Assert.Equal(60f, vcam.Lens.FieldOfView, 3);
		}

		/// <summary>
		/// Puts the player at z = 10 and a tree at z = 5, with a camera object left at the origin.
		/// Each box has its own renderer, and the fader watches only the player.
		/// </summary>
		private static (Material, Transform) Occluder()
		{
			var player = Box("Player", new Vector3(0, 0, 10), 0).transform;
			player.gameObject.AddComponent<MeshRenderer>();
			GameObject tree = Box("Tree", new Vector3(0, 0, 5), 0);
			Material leaves = tree.AddComponent<MeshRenderer>().material;
			using (Engine.Loading())
				new GameObject("Camera").AddComponent<CameraFader>().Set("_playerTransforms", new[] { player }).Set("_time", 0.2f);
			return (leaves, player);
		}

		[Fact]
		public void AnOccluderFadesOutWhileItHidesThePlayerThenBackIn()
		{
			var (leaves, player) = Occluder();
			Material own = player.GetComponent<MeshRenderer>().material;
			Engine.Step(15);
			Assert.InRange(leaves.color.a, 0.09f, 0.2f);
			// The player's own material stays opaque.
			Assert.Equal(1f, own.color.a);

			// At x = 5 the player is no longer behind the tree, so the tree fades back in.
			player.position = new Vector3(5, 0, 10);
			Engine.Step(15);
			Assert.InRange(leaves.color.a, 0.9f, 1f);
		}
	}
}
