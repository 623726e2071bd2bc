using System.Collections.Generic;
using System.Threading.Tasks;
using SELVILIN.UI;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace SELVILIN.Tests
{
	public class Part001TutorialTests : EngineTest
	{
		[Fact]
		public void TutorialCollectionFindsEntriesByIdWithTheirKeys()
		{
			var entry = ScriptableObject.CreateInstance<TutorialEntry>().Set("_id", 5).Set("_pages", 2).Set("_sprites", new[] { Sprite.Blank("page0") });
			var tutorials = ScriptableObject.CreateInstance<TutorialCollection>().Set("_tutorialEntries", new List<TutorialEntry> { entry });

			Assert.Same(entry, tutorials.GetById(5));
			Assert.Null(tutorials.GetById(6));
			// Keys are built from the id: 5_Title, and 5_Dsc_ followed by the page number.
			Assert.Equal(("5_Title", "5_Dsc_2"), (entry.LocalizedName, entry.GetPageDescription(2)));
			// A page past the sprite array yields null.
			Assert.Equal(("page0", null), (entry.GetSprite(0).name, entry.GetSprite(1)));
		}

		[Fact]
		public void DialogBubbleFitsLongLinesAndShowsTalkOrThought()
		{
			Sprite talk = Sprite.Blank("talk"), think = Sprite.Blank("think");
			Image image;
			ContentSizeFitter fitter;
			DialogBubble bubble;
			using (Engine.Loading())
				bubble = Scene.Add<DialogBubble>().Set("_text", Scene.Add<TextMeshProUGUI>()).Set("_image", image = Scene.Add<Image>())
					.Set("_contentSizeFitter", fitter = Scene.Add<ContentSizeFitter>()).Set("_talkSprite", talk).Set("_thinkSprite", think);

			bubble.SetText("Hello");
			// A short line keeps MinSize and shows the talk sprite.
			Assert.Equal(("Hello", ContentSizeFitter.FitMode.MinSize, talk), (bubble.Text, fitter.horizontalFit, image.sprite));
			bubble.SetText("I wonder who left this door open.", false);
			// This longer line switches to PreferredSize, and false selects the think sprite.
			Assert.Equal((ContentSizeFitter.FitMode.PreferredSize, think), (fitter.horizontalFit, image.sprite));
		}

		private static RectTransform Rect(string pName, Transform pParent, Vector2 pSize)
		{
			var rt = (RectTransform)new GameObject(pName, typeof(RectTransform)).transform;
			rt.SetParent(pParent, false);
			rt.sizeDelta = pSize;
			// Top-centre anchors and pivot make anchoredPosition.y the distance down from the
			// parent's top, so item i sits at -100 i.
			rt.anchorMin = rt.anchorMax = rt.pivot = new Vector2(0.5f, 1);
			return rt;
		}

		[Fact]
		public void AutoScrollRectScrollsToTheNewestSelectedChild()
		{
			// A 100 x 100 viewport over five 100 x 100 items stacked in a 100 x 500 content, scrolled to the top.
			var scroll = new GameObject("Scroll", typeof(RectTransform)).AddComponent<AutoScrollRect>();
			scroll.viewport = Rect("Viewport", scroll.transform, new Vector2(100, 100));
			scroll.content = Rect("Content", scroll.viewport, new Vector2(100, 500));
			scroll.horizontal = false;
			var items = new RectTransform[5];
			for (int i = 0; i < 5; i++)
				(items[i] = Rect("Item" + i, scroll.content, new Vector2(100, 100))).anchoredPosition = new Vector2(0, -100 * i);

			scroll.OnChildSelected(items[4]);
			Engine.Step(5);
			float halfway = scroll.verticalNormalizedPosition;
			// Five frames into the scroll toward item 4, the position is between its ends.
			Assert.InRange(halfway, 0.01f, 0.99f);
			// A new selection stops the running scroll where it is and scrolls only as far as item 2 needs.
			scroll.OnChildSelected(items[2]);
			Engine.Step(20);
			// Item 2 spans 200 to 300 px from the top. With 500 - 100 = 400 px of travel, showing
			// it at the viewport's top is 1 - 200 / 400 = 0.5.
			Assert.Equal(0.5f, scroll.verticalNormalizedPosition, 3);
			Assert.True(scroll.gameObject.activeSelf);
		}

		private static (CameraController, Camera, Transform) OrbitCamera()
		{
			var player = new GameObject("Player").transform;
			player.position = new Vector3(10, 0, 0);
			var go = new GameObject("Camera");
			Camera camera = go.AddComponent<Camera>();
			camera.orthographic = true;
			CameraController controller;
			using (Engine.Loading())
				controller = go.AddComponent<CameraController>().Set("_playerTransform", player).Set("_rotResetSpeed", 10f)
					.Set("_openAnimation", new CameraController.OrthographicTranslation { Translation = new Vector3(0, 0, 10), ZoomValue = -2, Duration = 0.2f, AnimationCurve = AnimationCurve.Linear(0, 0, 1, 1) });
			// The open animation moves 10 along the view and zooms by -2 over 0.2 s on a linear
			// curve.
			return (controller, camera, player);
		}

		/// <summary>
		/// The offset from the player that the camera holds at rest.
		/// </summary>
		private static readonly Vector3 OFFSET = new Vector3(-31.1f, 26.3f, -31.7f);

		/// <summary>
		/// Compares positions within 0.01 and prints both when they differ.
		/// </summary>
		private static void Near(Vector3 pExpected, Vector3 pActual) => Assert.True(Vector3.Distance(pExpected, pActual) < 0.01f, $"{pExpected} != {pActual}");

		[Fact]
		public void CameraFollowsOrbitsThenOpensAndClosesItsView()
		{
			var (controller, camera, player) = OrbitCamera();
			Engine.Step();
			Near(player.position + OFFSET, controller.transform.position);
			player.position += new Vector3(0, 0, 5);
			Engine.Step();
			// The camera follows the player's move within one frame.
			Near(player.position + OFFSET, controller.transform.position);

			// A quarter turn around the player on Y.
			controller.RotateAround(new Vector2(90, 0));
			Engine.Step();
			// Turning the offset 90 degrees on Y maps (x, y, z) to (z, y, -x).
			Near(player.position + new Vector3(OFFSET.z, OFFSET.y, -OFFSET.x), controller.transform.position);

			// Opening turns back in 10 degree steps, then moves 10 forward and zooms in by 2.
			Task open = controller.DoOpenAnimation();
			Assert.True(Engine.RunUntil(() => open.IsCompleted, 100));
			// The open translation is taken in the rest view's frame, Euler(30, 45, 0), from the
			// unturned position, so the orbit has been turned back first.
			Vector3 opened = player.position + OFFSET + Quaternion.Euler(30, 45, 0) * new Vector3(0, 0, 10);
			Near(opened, controller.transform.position);
			// The orthographic size goes from 5 to 3 by the zoom of -2.
			Assert.Equal(3f, camera.orthographicSize, 3);
			Assert.True(Quaternion.Angle(Quaternion.Euler(30, 45, 0), controller.transform.rotation) < 0.1f);

			Task close = controller.DoCloseAnimation();
			Assert.True(Engine.RunUntil(() => close.IsCompleted, 100));
			Near(player.position + OFFSET, controller.transform.position);
			// Closing restores the rest position and size 5.
			Assert.Equal(5f, camera.orthographicSize, 3);
		}

		[Fact]
		public void ClosingDuringTheOpenGoesBackFromWhereItWasAndOrbitWaits()
		{
			var (controller, camera, player) = OrbitCamera();
			Engine.Step();
			Task open = controller.DoOpenAnimation(false);
			Engine.Step(5);
			// The 45 degree orbit requested mid-open is not in the final position: after the close
			// the camera is back at the plain offset.
			controller.RotateAround(new Vector2(45, 0));
			// Five frames in, the size is partway between 5 and 3.
			Assert.InRange(camera.orthographicSize, 3.1f, 4.9f);

			Task close = controller.DoCloseAnimation();
			// Both tasks must complete, so the close also ends the open it interrupted.
			Assert.True(Engine.RunUntil(() => close.IsCompleted && open.IsCompleted, 100));
			Engine.Step();
			Near(player.position + OFFSET, controller.transform.position);
			Assert.Equal(5f, camera.orthographicSize, 3);
		}

		private static (BubbleCanvas, Transform) Bubbles()
		{
			// An orthographic camera at the origin looking along z: a world unit up is 108 pixels on a 1080 high screen.
			var camera = new GameObject("Camera").AddComponent<Camera>();
			camera.orthographic = true;
			var prefab = new GameObject("Bubble");
			prefab.SetActive(false);
			// The prefab is inactive; Child names its text child TextMeshProUGUI.
			prefab.AddComponent<DialogBubble>().Set("_text", Child<TextMeshProUGUI>(prefab)).Set("_image", prefab.AddComponent<Image>())
				.Set("_contentSizeFitter", prefab.AddComponent<ContentSizeFitter>());
			BubbleCanvas canvas;
			using (Engine.Loading())
				canvas = Scene.Add<BubbleCanvas>().Set("_bubblePrefab", prefab).Set("_camera", camera);
			var origin = new GameObject("Speaker").transform;
			// The speaker is 10 in front of the camera, at the view's centre.
			origin.position = new Vector3(0, 0, 10);
			return (canvas, origin);
		}

		private static T Child<T>(GameObject pParent) where T : Component
		{
			var child = new GameObject(typeof(T).Name).AddComponent<T>();
			child.transform.SetParent(pParent.transform, false);
			return child;
		}

		[Fact]
		public void BubblesShowTextsInTurnAboveTheSpeakerForTheirLength()
		{
			var (canvas, origin) = Bubbles();
			Task talk = canvas.DisplayBubble(new[] { "Hello", "Who is there?" }, origin, Vector3.up, true);
			Engine.Step();
			DialogBubble first = canvas.GetComponentInChildren<DialogBubble>();
			// One world unit up is 108 px above the 540 centre, giving y = 648; x is the 960
			// centre.
			Assert.Equal(("Hello", new Vector3(960, 648, 10)), (first.Text, first.transform.position));

			// "Hello" lasts 5 x 0.1 s, then the next text takes its place.
			Assert.True(Engine.RunUntil(() => first == null, 30));
			Assert.InRange(Time.time, 0.49f, 0.53f);
			Engine.Step();
			// The second text is shown in a new bubble.
			Assert.Equal("Who is there?", canvas.GetComponentInChildren<DialogBubble>().Text);
			Assert.True(Engine.RunUntil(() => talk.IsCompleted, 70));
			Engine.Step();
			// Once the task ends, no bubble is left, active or inactive.
			Assert.Null(canvas.GetComponentInChildren<DialogBubble>(true));
		}

		[Fact]
		public void KeptBubblesStackUntilRemovedAndTheRestMovesDown()
		{
			var (canvas, origin) = Bubbles();
			// The first bubble has a zero offset and is kept. The second, also kept, is placed
			// above it.
			DialogBubble kept = canvas.DisplayBubble("Wait", origin, Vector3.zero, false, true);
			DialogBubble second = canvas.DisplayBubble("Here", origin, Vector3.zero, true, true);
			Engine.Step(60);
			// After 60 frames the second bubble sits one 108 px step above the kept one.
			Assert.Equal((540f, 648f), (kept.transform.position.y, second.transform.position.y));

			canvas.RemoveBubble(kept);
			// Removing the same bubble twice must pass without error.
			canvas.RemoveBubble(kept);
			origin.position += Vector3.right;
			Engine.Step();
			Assert.True(kept == null);
			// Moved 1 unit right, the speaker is 108 px right, giving x = 1068, and the second
			// bubble moves down to the kept one's 540.
			Assert.Equal(new Vector3(1068, 540, 10), second.transform.position);
			canvas.RemoveBubble(second);
			// The step after removing the last bubble must also run without error.
			Engine.Step();
		}
	}
}
