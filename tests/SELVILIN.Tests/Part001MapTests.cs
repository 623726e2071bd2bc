/*
 * Tests Map2DNavigator on an 800 x 600 view over two floors, sized 2000 x 1000 and 1000 x 800,
 * each with a CanvasGroup. Map() returns the navigator, the map parent it pans and the floors. The
 * tests either feed gamepad and pointer input through the input controller or call Move,
 * SwitchFloor and CenterOn. They then read the parent's anchored position, scale and size.
 */
using SELVILIN.UserInputs;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.StandIn;
using Xunit;

namespace SELVILIN.Tests
{
	public class Part001MapTests : EngineTest
	{
		private static RectTransform Rect(string pName, Transform pParent, Vector2 pSize)
		{
			var rt = (RectTransform)new GameObject(pName, typeof(RectTransform)).transform;
			// Parenting with false keeps the new rect's local values, so its size and position are
			// given in the parent's space.
			rt.SetParent(pParent, false);
			rt.sizeDelta = pSize;
			return rt;
		}

		private static (Map2DNavigator, RectTransform, RectTransform[]) Map()
		{
			var view = new GameObject("Map", typeof(RectTransform));
			((RectTransform)view.transform).sizeDelta = new Vector2(800, 600);
			RectTransform map = Rect("Floors", view.transform, Vector2.zero);
			var floors = new[] { Rect("Ground", map, new Vector2(2000, 1000)), Rect("Cellar", map, new Vector2(1000, 800)) };
			foreach (RectTransform floor in floors) floor.gameObject.AddComponent<CanvasGroup>();
			using (Engine.Loading())
				return (view.AddComponent<Map2DNavigator>().Set("_mapParent", map).Set("_floorBackgrounds", floors)
					.Set("_moveAction", new InputActionProperty(new InputAction("Move", binding: "<Gamepad>/leftStick")))
					.Set("_zoomAction", new InputActionProperty(new InputAction("Zoom", binding: "<Gamepad>/rightTrigger"))), map, floors);
		}

		[Fact]
		public void TheMapPansWithTheStickAndTheScreenEdgeAndZoomsWithinItsLimits()
		{
			// The input controller is built with the keyboard scheme before the navigator listens
			// to it.
			var input = Scene.Add<PlayerInput>().Set("m_DefaultControlScheme", UserInputController.KEYBOARD_CONTROL_SCHEME_NAME);
			using (Engine.Loading())
				Scene.Add<UserInputController>().Set("_input", input);
			var (navigator, map, _) = Map();
			Engine.Step();
			navigator.AddInputsListeners(UserInputController.Instance);

			DeviceInput.Set("<Gamepad>/leftStick", new Vector2(-1, 0));
			Engine.Step(10);
			DeviceInput.Set("<Gamepad>/leftStick", Vector2.zero);
			Engine.Step(5);
			Assert.Equal(11f, map.anchoredPosition.x, 1);

			// The pointer at the left edge scrolls 600 px a second, up to the limit: (2000 - 800) / 2.
			DeviceInput.MovePointer(new Vector2(5, 300));
			Engine.Step(10);
			// The pointer adds 131 - 11 = 120 px over ten frames, at 600 px a second.
			Assert.Equal(131f, map.anchoredPosition.x, 1);
			Engine.Step(60);
			// Sixty more frames would carry x past 600, so the limit holds it there.
			Assert.Equal(600f, map.anchoredPosition.x, 1);
			navigator.RemoveInputsListeners(UserInputController.Instance);
			// With the listeners removed, Move still pans the map: 600 - 100 = 500.
			navigator.Move(new Vector2(-100, 0));
			Engine.Step(5);
			Assert.Equal(500f, map.anchoredPosition.x, 1);

			// Zooming out to 0.5 leaves a 1000 x 500 map: no room to pan, so it comes back to the middle.
			navigator.AddInputsListeners(null);
			for (int i = 0; i < 8; i++)
			{
				DeviceInput.Press("<Gamepad>/rightTrigger");
				DeviceInput.Release("<Gamepad>/rightTrigger");
			}
			// At scale 0.5 the width of 1000 against 800 leaves a limit of 100, so x drops from
			// 500 to 100. The height of 500 is under 600, so y is 0.
			Assert.Equal((0.5f, 100f, 0f), (map.localScale.x, map.anchoredPosition.x, map.anchoredPosition.y));
		}

		[Fact]
		public void SwitchingFloorsCrossFadesAndTakesTheNewFloorsSize()
		{
			var (navigator, map, floors) = Map();
			Engine.Step();
			// Only the first floor is active at the start.
			Assert.Equal((true, false), (floors[0].gameObject.activeSelf, floors[1].gameObject.activeSelf));
			navigator.SwitchFloor(1);
			Engine.Step(10);
			// Partway through the cross-fade, the new floor's alpha is between 0.3 and 0.7.
			Assert.InRange(floors[1].GetComponent<CanvasGroup>().alpha, 0.3f, 0.7f);
			Engine.Step(15);
			Assert.Equal((false, true, new Vector2(1000, 800)), (floors[0].gameObject.activeSelf, floors[1].gameObject.activeSelf, map.sizeDelta));

			// Centring on a room stays inside the new limits: (1000 - 800) / 2 and (800 - 600) / 2.
			RectTransform room = Rect("Room", floors[1], new Vector2(10, 10));
			room.anchoredPosition = new Vector2(-300, 50);
			navigator.CenterOn(room);
			// The room at (-300, 50) asks for an offset of (300, -50). The x is clamped to 100,
			// while -50 is within the y limit of 100.
			Assert.Equal(new Vector2(100, -50), map.anchoredPosition);
		}
	}
}
