using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace SELVILIN.Tests
{
	public class Part001PieMenuTests : EngineTest
	{
		private static PiUI Menu(int pSlices, PiUI.TransitionType pOpen, PiUI.TransitionType pClose, int[] pPressed)
		{
			var cut = new GameObject("Slice", typeof(RectTransform));
			cut.AddComponent<Image>();
			cut.AddComponent<Outline>();
			new GameObject("Icon").AddComponent<Image>().transform.SetParent(cut.transform, false);
			new GameObject("Label").AddComponent<TextMeshProUGUI>().transform.SetParent(cut.transform, false);
			var data = new PiUI.PiData[pSlices];
			for (int i = 0; i < pSlices; i++)
			{
				// The copy is taken per iteration because the for loop's i is one shared variable.
				// Capturing i would make every listener write to pPressed[pSlices].
				int slice = i;
				data[i] = new PiUI.PiData { sliceLabel = "Slice" + i, onSlicePressed = new UnityEvent(), nonHighlightedColor = Color.white, highlightedColor = Color.red };
				data[i].onSlicePressed.AddListener(() => pPressed[slice]++);
			}
			var canvas = new GameObject("Canvas", typeof(RectTransform)).AddComponent<Canvas>();
			var go = new GameObject("PiMenu", typeof(RectTransform));
			go.transform.SetParent(canvas.transform, false);
			using (Engine.Loading())
			{
				PiUI menu = go.AddComponent<PiUI>();
				menu.piCut = cut.AddComponent<PiPiece>();
				(menu.piData, menu.equalSlices, menu.InitialInnerRadius, menu.InitialOuterRadius, menu.openTransition, menu.closeTransition, menu.hoverScale) = (data, true, 50, 200, pOpen, pClose, 1.2f);
				return menu.Set("transitionSpeed", 10f);
			}
		}

		[Fact]
		public void ThePieMenuSlidesInAndPressesTheSliceUnderThePointerThenFansShut()
		{
			var pressed = new int[4];
			PiUI menu = Menu(4, PiUI.TransitionType.SlideRight, PiUI.TransitionType.Fan, pressed);
			Engine.Step();
			menu.OpenMenu(new Vector2(960, 540));
			Assert.True(Engine.RunUntil(() => menu.interactable, 120));
			// When the slide ends, the menu is centred on the open point within 2 pixels.
			Assert.True(Vector2.Distance(new Vector2(960, 540), menu.transform.position) < 2);

			// Up and to the left of the centre is the first slice (90 to 180 degrees).
			DeviceInput.MovePointer(new Vector2(860, 560));
			Engine.Step();
			Image first = menu.piList[0].GetComponent<Image>();
			// The pointer at (-100, 20) from the centre is about 102 px out, between the radii. So
			// slice 0 takes its highlighted colour and slice 1 stays white.
			Assert.Equal((Color.red, Color.white, true), (first.color, menu.piList[1].GetComponent<Image>().color, menu.overMenu));
			DeviceInput.Press("<Mouse>/leftButton");
			Engine.Step();
			DeviceInput.Release("<Mouse>/leftButton");
			// The click counts once, for slice 0 only.
			Assert.Equal(new[] { 1, 0, 0, 0 }, pressed);

			// Inside the inner radius nothing is under the pointer.
			DeviceInput.MovePointer(new Vector2(960, 560));
			Engine.Step();
			Assert.Equal((Color.white, false), (first.color, menu.overMenu));

			menu.CloseMenu();
			// Closing makes the menu non-interactable at once; the fan then deactivates every
			// slice.
			Assert.False(menu.interactable);
			Assert.True(Engine.RunUntil(() => !menu.piList[0].gameObject.activeSelf, 120));
			Assert.All(menu.piList, p => Assert.False(p.gameObject.activeSelf));
		}

		[Fact]
		public void AScaledMenuOpensToFullSizeAndARebuiltOneSliceMenuKeepsOneSlice()
		{
			PiUI menu = Menu(1, PiUI.TransitionType.Scale, PiUI.TransitionType.Scale, new int[1]);
			Engine.Step();
			menu.OpenMenu(new Vector2(400, 300));
			Assert.True(Engine.RunUntil(() => menu.interactable, 30));
			Assert.Equal((1f, new Vector3(400, 300, 0)), (menu.transform.localScale.x, menu.transform.position));

			// Rebuilding at the same point leaves one piece and one child, not two.
			menu.GeneratePi(new Vector2(400, 300));
			Assert.Equal((1, 1), (menu.piList.Count, menu.transform.childCount));
		}
	}
}
