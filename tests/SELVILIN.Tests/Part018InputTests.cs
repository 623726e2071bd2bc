/*
 * Drives UserInputController with simulated mouse, keyboard, gamepad and touch input, and checks
 * which calls reach the game's input manager. Build loads a GameObject holding a PlayerInput on
 * the asset from Actions and a UserInputController wired to it and to sprite sets. It then adds a
 * RecordingInputManager and steps one frame, so everything is running before the first input. The
 * recorder turns each handler call into a "Name x,y" string and each hover check into an "x,y hit"
 * string, so tests can compare whole sequences in order. The last tests cover control-scheme
 * changes, action subscription, input modes and the ScreenJoystick.
 */
using System;
using System.Collections.Generic;
using SELVILIN.PlayerInputs;
using SELVILIN.UserInputs;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace SELVILIN.Tests
{
	public class Part018InputTests : EngineTest
	{
		/// <summary>
		/// The PrimaryContact and PrimaryTap bindings and Click all use this path, so one press
		/// feeds both actions.
		/// </summary>
		private const string LEFT = "<Mouse>/leftButton";

		/// <summary>The game's input manager as UserInputController sees it: each call written down.</summary>
		private class RecordingInputManager : BaseInputManager
		{
			/// <summary>
			/// This list keeps one order across every handler. The "0" format rounds positions to
			/// whole numbers, so a test can expect "Tap 100,100" exactly.
			/// </summary>
			public readonly List<string> Calls = new List<string>();
			/// <summary>
			/// Hover checks go into their own list, so they never interleave with the handler
			/// sequence the tests compare.
			/// </summary>
			public readonly List<string> Hovers = new List<string>();
			private void Add(string pName, Vector2 pPos) => Calls.Add($"{pName} {pPos.x:0},{pPos.y:0}");
			/// <summary>
			/// Records the scheme name. This is why the first gamepad input in a test shows up as
			/// "Controls Gamepad" ahead of the move it caused.
			/// </summary>
			protected override void OnControlsChanged(PlayerInput pInput) => Calls.Add("Controls " + pInput.currentControlScheme);
			/// <summary>
			/// Records nothing, so the pointer leaving never appears in Calls.
			/// </summary>
			protected override void HandleMouseExit() { }
			public override void CheckMouseHoverState(Vector2 pPos, bool pCanvasHit) => Hovers.Add($"{pPos.x:0},{pPos.y:0} {pCanvasHit}");
			public override void HandleTap(Vector2 pPos) => Add("Tap", pPos);
			public override void HandleDoubleTap(Vector2 pPos) => Add("DoubleTap", pPos);
			public override void HandleHoldRelease(Vector2 pPos) => Add("HoldRelease", pPos);
			public override void HandleStartSwipe(Vector2 pPos) => Add("StartSwipe", pPos);
			public override void HandleSwiping(Vector2 pPos) => Add("Swiping", pPos);
			public override void HandleRightClick(Vector2 pPos) => Add("RightClick", pPos);
			public override void HandleMiddleMouseHoldStart(Vector2 pPos) => Add("MiddleStart", pPos);
			public override void HandleMiddleMouseHold(Vector2 pPos) => Add("MiddleHold", pPos);
			public override void HandleMiddleMouseHoldEnd(Vector2 pPos) => Add("MiddleEnd", pPos);
			/// <summary>
			/// Records the move vector as given: W is expected as "Moove 0,1" and D as "Moove 1,0".
			/// </summary>
			public override void HandleMoove(Vector2 pMoove) => Add("Moove", pMoove);
			public override void HandleMooveCancel() => Calls.Add("MooveCancel");
			public override void HandleCameraRotate(Vector2 pPos) => Add("CameraRotate", pPos);
			public override void HandleCameraRotateCancel() => Calls.Add("CameraRotateCancel");
			public override void HandleJump() => Calls.Add("Jump");
			public override void HandleAction() => Calls.Add("Action");
			public override void HandlePrimaryHand() => Calls.Add("PrimaryHand");
			public override void HandleSecondaryHand() => Calls.Add("SecondaryHand");
		}

		/// <summary>The game's action asset: the "InputManager" map UserInputController binds (PrimaryContact before PrimaryTap,
		/// as in the player's), and a "HUD" map.</summary>
		internal static InputActionAsset Actions()
		{
			// KeyboardAndMouse pairs the two devices, so moving the mouse after typing keeps the
			// same scheme. The mobile scheme takes its name from UserInputController's constant,
			// and the touchscreen step of the icons test relies on that name.
			const string KM = "KeyboardAndMouse", PAD = "Gamepad";
			var asset = ScriptableObject.CreateInstance<InputActionAsset>();
			asset.AddControlScheme(KM, "Keyboard", "Mouse");
			asset.AddControlScheme(PAD, "Gamepad");
			asset.AddControlScheme(UserInputController.MOBILE_CONTROL_SCHEME_NAME, "Touchscreen");
			// The map is named by the controller's constant, and it is the map SwitchInputMode and
			// DeactivateInputManager affect in the tests below.
			InputActionMap map = asset.AddActionMap(UserInputController.INPUT_MANAGER_ACTION_MAP);
			map.AddAction("PrimaryContact", InputActionType.Button, LEFT, groups: KM);
			// Bound to the same button as PrimaryContact. Tap fires on a single click, and
			// MultiTap(tapCount=2) adds the double-tap the first test expects.
			map.AddAction("PrimaryTap", InputActionType.Button, LEFT, "Tap,MultiTap(tapCount=2)", KM);
			map.AddAction("PrimaryPosition", InputActionType.PassThrough, "<Pointer>/position", groups: KM);
			map.AddAction("RightMouseClick", InputActionType.Button, "<Mouse>/rightButton", groups: KM);
			map.AddAction("MiddleMouseHold", InputActionType.Button, "<Mouse>/middleButton", groups: KM);
			// Moove takes the left stick in the Gamepad group and a WASD 2DVector composite in the
			// keyboard group. With the composite, W alone gives (0,1) and D alone gives (1,0).
			map.AddAction("Moove", binding: "<Gamepad>/leftStick", groups: PAD)
				.AddCompositeBinding("2DVector", KM).With("Up", "<Keyboard>/w").With("Down", "<Keyboard>/s").With("Left", "<Keyboard>/a").With("Right", "<Keyboard>/d");
			map.AddAction("CameraRotate", binding: "<Gamepad>/rightStick", groups: PAD);
			// Jump has a binding in each group. buttonSouth is the press the tests use to switch
			// to the Gamepad scheme.
			map.AddAction("Jump", InputActionType.Button, "<Keyboard>/space", groups: KM).AddBinding("<Gamepad>/buttonSouth", groups: PAD);
			map.AddAction("Action", InputActionType.Button, "<Keyboard>/e", groups: KM);
			map.AddAction("PrimaryHand", InputActionType.Button, "<Keyboard>/q", groups: KM);
			map.AddAction("SecondaryHand", InputActionType.Button, "<Keyboard>/r", groups: KM);
			// HUD sits outside the InputManager map, so its Start action can be subscribed to
			// while that map is off.
			asset.AddActionMap("HUD").AddAction("Start", InputActionType.Button, "<Keyboard>/escape", groups: KM);
			return asset;
		}

		/// <summary>
		/// pPadName becomes the device name of the single gamepad sprite set. The "ps4" test uses
		/// it to check that a pad matching no set still gets the first set's icons.
		/// </summary>
		private static (UserInputController, RecordingInputManager) Build(string pPadName = "xbox")
		{
			UserInputController controller;
			// Private fields are set inside Engine.Loading(). The single Engine.Step after the
			// block starts the controller with everything already wired.
			using (Engine.Loading())
			{
				var go = new GameObject("UserInput");
				PlayerInput input = go.AddComponent<PlayerInput>().Set("m_Actions", Actions());
				controller = go.AddComponent<UserInputController>().Set("_input", input)
					.Set("_keyBoardAndMouseSprites", ScriptableObject.CreateInstance<KeyboardAndMouseSprite>())
					.Set("_gamePadSprites", new[] { ScriptableObject.CreateInstance<GamepadSprites>().Set("_deviceName", pPadName).Set("_southButton", Sprite.Blank("A")) })
					.Set("_mobileSprites", ScriptableObject.CreateInstance<MobileSprites>());
			}
			// The recorder is added after loading, and the frame stepped here lets both start
			// before any test input.
			var manager = Scene.Add<RecordingInputManager>();
			Engine.Step();
			return (controller, manager);
		}

		/// <summary>
		/// The pointer moves first so that the press is read at the new position; the button is
		/// then pressed and released at once.
		/// </summary>
		private static void Click(Vector2 pAt)
		{
			DeviceInput.MovePointer(pAt);
			DeviceInput.PressAndRelease(LEFT);
		}

		[Fact]
		public void TapAndDoubleTapReachTheInputManager()
		{
			var (_, manager) = Build();

			Click(new Vector2(100, 100));
			// The test expects five frames to fall inside the MultiTap window. The second click
			// therefore yields another Tap followed by DoubleTap at the same spot.
			Engine.Step(5);
			Click(new Vector2(100, 100));

			Assert.Equal(new[] { "Tap 100,100", "Tap 100,100", "DoubleTap 100,100" }, manager.Calls);
		}

		[Fact]
		public void ASwipeStartsPast25PixelsAndSwallowsTheTap()
		{
			var (controller, manager) = Build();
			DeviceInput.MovePointer(new Vector2(100, 100));
			DeviceInput.Press(LEFT);

			// Offset (15,20) has length sqrt(225+400) = 25. The test expects no swipe yet, so a
			// swipe needs strictly more than 25 pixels.
			DeviceInput.MovePointer(new Vector2(115, 120));
			bool swipingAt25 = controller.IsSwipping;
			// Offset (30,0) is 30 pixels, so StartSwipe fires here at 130,100. The later move
			// reports Swiping, and the release adds no Tap.
			DeviceInput.MovePointer(new Vector2(130, 100));
			DeviceInput.MovePointer(new Vector2(160, 100));
			DeviceInput.Release(LEFT);

			Assert.False(swipingAt25);
			Assert.Equal(new[] { "StartSwipe 130,100", "Swiping 160,100" }, manager.Calls);
			Assert.Equal(new Vector2(160, 100), controller.LastReleasePosition);
			// A fresh click after the swipe must tap again, so the swallowing lasts only for that
			// one press.
			Click(new Vector2(50, 50));
			Assert.Contains("Tap 50,50", manager.Calls);
		}

		[Fact]
		public void RightClickAndMiddleHoldUseTheLastMousePosition()
		{
			var (_, manager) = Build();
			// RightClick and MiddleStart both report this last pointer position, 50,60.
			DeviceInput.MovePointer(new Vector2(50, 60));

			DeviceInput.PressAndRelease("<Mouse>/rightButton");
			DeviceInput.Press("<Mouse>/middleButton");
			DeviceInput.MovePointer(new Vector2(70, 60));
			DeviceInput.Release("<Mouse>/middleButton");
			// This move comes after the middle release, so the test expects no further MiddleHold
			// at 90,60.
			DeviceInput.MovePointer(new Vector2(90, 60));

			Assert.Equal(new[] { "RightClick 50,60", "MiddleStart 50,60", "MiddleHold 70,60", "MiddleEnd 70,60" }, manager.Calls);
		}

		[Fact]
		public void HoverTellsWhenThePointerIsOverUIAndATouchBegunThereIsNotATap()
		{
			var (controller, manager) = Build();
			var raycaster = Scene.Add<GraphicRaycaster>();
			Image button = Scene.Add<Image>();
			button.transform.SetParent(raycaster.transform);
			// Default RectTransform pivot is the centre, so the 50x50 image spans 75..125 on each
			// axis. The click at 110,90 lands on it, while 300,300 does not.
			button.rectTransform.position = new Vector3(100, 100, 0);
			button.rectTransform.sizeDelta = new Vector2(50, 50);
			// The controller is handed this raycaster through its GraphicRaycasters list, and the
			// hover check is expected to find the image through it.
			controller.GraphicRaycasters.Add(raycaster);

			Click(new Vector2(110, 90));
			DeviceInput.MovePointer(new Vector2(300, 300));

			Assert.Equal(new[] { "110,90 True", "300,300 False" }, manager.Hovers);
			// A press begun over UI must yield neither Tap nor hover-free handlers, so Calls stays
			// empty.
			Assert.Empty(manager.Calls);
		}

		[Fact]
		public void AKeyboardMoveIsReleasedAfterADelayThatANewPressCancels()
		{
			var (_, manager) = Build();

			DeviceInput.Press("<Keyboard>/w");
			DeviceInput.Release("<Keyboard>/w");
			// W is released and D is pressed one frame later, before the delayed release of W
			// ends. The expected list therefore holds no MooveCancel for W.
			Engine.Step(1);
			DeviceInput.Press("<Keyboard>/d");
			Engine.Step(5);
			// Counting before the release shows whether anything arrives in the first frame after
			// it.
			int beforeRelease = manager.Calls.Count;
			DeviceInput.Release("<Keyboard>/d");
			Engine.Step(1);
			bool releasedAtOnce = manager.Calls.Count > beforeRelease;
			// By the end of the five further frames the delayed MooveCancel for D is expected.
			Engine.Step(5);

			Assert.False(releasedAtOnce);
			Assert.Equal(new[] { "Moove 0,1", "Moove 1,0", "MooveCancel" }, manager.Calls);
		}

		[Fact]
		public void AStickMoveIsReleasedAtOnce()
		{
			var (_, manager) = Build();

			DeviceInput.Set("<Gamepad>/leftStick", new Vector2(0, 1));
			// With the stick back at zero, MooveCancel is expected at once, with no frames stepped
			// between.
			DeviceInput.Set("<Gamepad>/leftStick", Vector2.zero);

			Assert.Equal(new[] { "Controls Gamepad", "Moove 0,1", "MooveCancel" }, manager.Calls);
		}

		[Fact]
		public void TheControlSchemeInUseChoosesTheIconsAndLocksTheCursorOnGamepad()
		{
			var (controller, _) = Build();
			Image image;
			using (Engine.Loading())
				image = Scene.Add<Image>();
			var icon = image.gameObject.AddComponent<InputActionControlSprite>().Set("m_Image", image).Set("m_Text", Scene.Add<TextMeshProUGUI>());
			icon.InputAction = UserInputController.InputActionEnum.Jump;
			controller.AddControlSprites(new[] { icon });
			// With the InputManager map turned off, a gamepad press is expected to lock and hide
			// the cursor. Compare the next test, where the map stays on and the cursor stays free.
			controller.DeactivateInputManager();

			DeviceInput.PressAndRelease("<Gamepad>/buttonSouth");

			// The "A" icon comes from the _southButton sprite Build gave the gamepad set.
			Assert.Equal((true, "A", CursorLockMode.Locked, false), (controller.IsGamepad, image.sprite?.name, Cursor.lockState, Cursor.visible));
			DeviceInput.MovePointer(new Vector2(5, 5));
			// The first pointer move right after the gamepad press is expected not to switch the
			// scheme yet.
			Assert.True(controller.IsGamepad);
			Engine.Step();
			DeviceInput.MovePointer(new Vector2(6, 5));
			// After a frame, the next move switches to keyboard. Jump's icon becomes null because
			// the keyboard sprite asset was given no sprites in Build, and the cursor is freed and
			// shown.
			Assert.Equal((true, (string)null, CursorLockMode.None, true), (controller.IsKeyboard, image.sprite?.name, Cursor.lockState, Cursor.visible));
			DeviceInput.Press("<Touchscreen>/press");
			Assert.True(controller.IsMobile);
		}

		[Fact]
		public void WhileTheInputManagerMapIsOnAGamepadLeavesTheCursorFreeAndAnUnknownPadGetsTheFirstIcons()
		{
			var (controller, _) = Build("ps4");

			DeviceInput.PressAndRelease("<Gamepad>/buttonSouth");

			// Only one gamepad sprite set exists, and its device name is set to "ps4"; the test
			// still expects its south-button sprite. Because the InputManager map is on, the lock
			// state stays None.
			Assert.Equal((true, "A", CursorLockMode.None), (controller.IsGamepad, controller.ControlSpriteMap.GetControlSprite("buttonSouth").name, Cursor.lockState));
		}

		[Fact]
		public void OtherUIsSubscribeToActionsAndTurnTheInputManagerMapOff()
		{
			var (controller, manager) = Build();
			int starts = 0;
			Action<InputAction.CallbackContext> onStart = _ => starts++;

			controller.AddAction("Start", onStart);
			DeviceInput.PressAndRelease("<Keyboard>/escape");
			// After RemoveAction, the second escape must not count.
			controller.RemoveAction("Start", onStart);
			DeviceInput.PressAndRelease("<Keyboard>/escape");
			Click(new Vector2(40, 40));
			// NavigationUI mode turns the InputManager map off. The click at 80,80 is expected to
			// give no Tap, and LastTouchPosition is expected to read zero.
			controller.SwitchInputMode(InputMode.NavigationUI);
			Click(new Vector2(80, 80));
			Vector2 lastTouchWhileOff = controller.LastTouchPosition;
			controller.SwitchInputMode(InputMode.Gameplay);
			// The test expects the escape after this call and re-subscription not to reach
			// onStart, leaving starts at 1. Space does reach Jump, showing the InputManager map is
			// back on in Gameplay mode.
			controller.FindAndActivateActionMap("HUD", false);
			controller.AddAction("Start", onStart);
			DeviceInput.PressAndRelease("<Keyboard>/escape");
			DeviceInput.PressAndRelease("<Keyboard>/space");

			Assert.Equal(1, starts);
			Assert.Equal(Vector2.zero, lastTouchWhileOff);
			Assert.Equal(new[] { "Tap 40,40", "Jump" }, manager.Calls);
		}

		[Fact]
		public void TheScreenJoystickFollowsTheDragWithinItsRangeAndRecentresOnRelease()
		{
			RectTransform area;
			ScreenJoystick stick;
			using (Engine.Loading())
			{
				area = new GameObject("Area", typeof(RectTransform)).GetComponent<RectTransform>();
				area.position = new Vector3(200, 200, 0);
				stick = new GameObject("Stick", typeof(RectTransform)).AddComponent<ScreenJoystick>();
				stick.transform.SetParent(area);
			}
			var moves = new List<Vector2>();
			int cancels = 0;
			stick.OnMove = moves.Add;
			stick.OnCancelMove = () => cancels++;
			stick.Init();
			// This is the knob's resting position after Init, kept so the recentring can be
			// checked.
			Vector2 start = ((RectTransform)stick.transform).anchoredPosition;

			stick.OnPointerDown(new PointerEventData(null) { position = new Vector2(200, 200) });
			stick.OnDrag(new PointerEventData(null) { position = new Vector2(260, 280) });
			Vector2 dragged = ((RectTransform)stick.transform).anchoredPosition;
			stick.OnPointerUp(new PointerEventData(null) { position = new Vector2(260, 280) });

			// The drag offset (60,80) has length 100. The expected knob offset (30,40) is that
			// vector scaled to length 50, and the move value (0.6,0.8) is the same direction at
			// length 1.
			Assert.Equal(start + new Vector2(30, 40), dragged);
			Assert.Equal(new[] { new Vector2(0.6f, 0.8f) }, moves);
			// Release puts the knob back at its start and raises OnCancelMove once.
			Assert.Equal((start, 1), (((RectTransform)stick.transform).anchoredPosition, cancels));
		}
	}
}
