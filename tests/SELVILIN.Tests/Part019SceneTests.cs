/*
 * Checks the scene-change helpers. The clamped ease-in-out quadratic curve is tested first. A
 * curtain starts at the second of its two transforms and is placed along the eased curve by
 * SetProgress. A camera manager starts on its scene-change transform and is put back on its main
 * transform by progress zero.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace SELVILIN.Tests
{
	public class Part019SceneTests : EngineTest
	{
		[Fact]
		public void EaseInOutQuadIsClampedAndSymmetric()
		{
			// The inputs -1 and 2 clamp to 0 and 1. For 0.25, 2·0.25² gives 0.125. For 0.75, 1 −
			// 2·0.25² gives 0.875, which mirrors 0.125 around the midpoint 0.5.
			Assert.Equal(new[] { 0f, 0.125f, 0.5f, 0.875f, 1f }, new[] { -1f, 0.25f, 0.5f, 0.75f, 2f }.Select(Curve.EaseInOutQuad));
		}

		[Fact]
		public void CurtainStartsClosedAndEasesBetweenItsTwoPlaces()
		{
			Curtain curtain;
			using (Engine.Loading())
			{
				var open = new GameObject("open").transform;
				var closed = new GameObject("closed").transform;
				closed.position = new Vector3(4, 0, 0);
				curtain = Scene.Add<Curtain>();
				curtain.Transforms = new List<Transform> { open, closed };
			}
			Engine.Step();

			// After its first frame the curtain is on the "closed" transform, the second in
			// Transforms.
			Assert.Equal(new Vector3(4, 0, 0), curtain.transform.position);
			curtain.SetProgress(0.25f);
			// Progress 0.25 eases to 0.125 of the 4-unit span between the two places, leaving the
			// curtain 0.5 from the open one at the origin.
			Assert.Equal(new Vector3(0.5f, 0, 0), curtain.transform.position);
		}

		[Fact]
		public void CameraStartsAtTheSceneChangeViewAndReturnsToTheMainOne()
		{
			CameraManager manager;
			Transform main, sceneChange;
			using (Engine.Loading())
			{
				manager = Scene.Add<CameraManager>();
				manager.mainCamera = Scene.Add<Camera>();
				manager.mainTransform = main = new GameObject("main").transform;
				manager.sceneChangementTransform = sceneChange = new GameObject("change").transform;
				sceneChange.SetPositionAndRotation(new Vector3(0, 10, -5), Quaternion.Euler(60, 0, 0));
			}
			Engine.Step();

			Transform camera = manager.mainCamera.transform;
			Assert.True(camera.position == sceneChange.position && camera.rotation == sceneChange.rotation);
			manager.SetProgress(0f);
			// Progress 0 puts the camera back on both the position and the rotation of the main
			// transform.
			Assert.True(camera.position == main.position && camera.rotation == main.rotation);
		}
	}
}
