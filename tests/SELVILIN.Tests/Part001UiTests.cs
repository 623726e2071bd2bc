/*
 * Tests for the UI components. Each test builds its own objects from bare GameObjects, drives the
 * engine frame by frame with Engine.Step and Engine.RunUntil, and checks several values at once
 * through tuple asserts. Child, Audio, Notifications and DebugStart build the pieces the tests
 * share. Tests that count sounds call Audio first and then match Device.Events by event path. The
 * debug-scene test calls DebugStart twice with no reset between the calls, so its second half runs
 * on the state its first half left behind.
 */
using System.Linq;
using System.Threading.Tasks;
using FMOD.StandIn;
using SELVILIN.Localization;
using SELVILIN.UI;
using SELVILIN.User;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace SELVILIN.Tests
{
	public class Part001UiTests : EngineTest
	{
		/// <summary>
		/// A fixed notification. Its key and its single argument are expected to render as the text
		/// asserted in the notification test. It has no sprite, and that test expects the image
		/// object to be inactive.
		/// </summary>
		private class Found : INotification
		{
			public string NotificationKey => "Clue_Discovered";
			public object[] NotificationArguments => new object[] { "Torn letter" };
			public Sprite Sprite => null;
		}

		/// <summary>
		/// Names the new object after T and parents it with worldPositionStays false, so the child
		/// keeps its local coordinates under pParent.
		/// </summary>
		private static T Child<T>(GameObject pParent) where T : Component
		{
			var child = new GameObject(typeof(T).Name).AddComponent<T>();
			child.transform.SetParent(pParent.transform, false);
			return child;
		}

		private static AudioManager Audio()
		{
			// Created inside an Engine.Loading scope and given the event paths used by the UI
			// code; the tests count sounds by these paths.
			using (Engine.Loading())
				return Scene.Add<AudioManager>().Set("_cursorEvent", "event:/UI/Cursor").Set("_typeWritting", "event:/UI/Type").Set("_combatEvent", "event:/C").Set("_angryAlphaMale", "event:/M");
		}

		/// <summary>A notification displayer with its model and parent, as the game canvas holds it.</summary>
		internal static NotificationDisplayer Notifications(out RectTransform pParent)
		{
			// The model starts inactive. The test expects the displayer's instances to appear as
			// children of pParent, so the model itself is never among them.
			var model = new GameObject("Notification", typeof(RectTransform));
			model.SetActive(false);
			model.AddComponent<UINotification>().Set("_image", Child<Image>(model)).Set("_text", Child<TextMeshProUGUI>(model)).Set("_canvasGroup", model.AddComponent<CanvasGroup>());
			pParent = (RectTransform)new GameObject("Notifications", typeof(RectTransform)).transform;
			return Scene.Add<NotificationDisplayer>().Set("_notificationModel", model).Set("_notificationParent", pParent);
		}

		[Fact]
		public void NotificationsShowTheirTextFadeAwayAndAreReused()
		{
			Scene.Localization();
			Audio().Set("_notification", "event:/UI/Notification");
			var displayer = Notifications(out RectTransform parent);

			// The second notification is shown 10 frames after the first, while the first is still
			// on screen, so both must exist under the parent at the same time.
			Task first = displayer.ShowNotification(new Found());
			Engine.Step(10);
			Task second = displayer.ShowNotification(new Found());
			Engine.Step();
			Assert.Equal(2, parent.childCount);
			var shown = parent.GetChild(0);
			// The shown copy has localized text, its image object is inactive because Found has no
			// sprite, and the copy itself is active.
			Assert.Equal(("New clue: Torn letter", false, true), (shown.GetComponentInChildren<TextMeshProUGUI>().text, shown.GetComponentInChildren<Image>(true).gameObject.activeSelf, shown.gameObject.activeSelf));
			Assert.Equal(2, Device.Events.Count(e => e.Path == "event:/UI/Notification"));

			// Up to 300 frames are allowed for the first notification to fade away. It must end
			// between 3.5 and 3.9 seconds of game time, and its object must then be inactive.
			Assert.True(Engine.RunUntil(() => first.IsCompleted, 300));
			Assert.False(shown.gameObject.activeSelf);
			Assert.InRange(Time.time, 3.5f, 3.9f);
			Assert.True(Engine.RunUntil(() => second.IsCompleted, 30));
			// Both notifications have finished before the third is shown. The child count stays at
			// 2 and the first object becomes active again, so an existing copy is reused instead
			// of a new one being made.
			Task third = displayer.ShowNotification(new Found());
			Assert.Equal((2, true), (parent.childCount, shown.gameObject.activeSelf));
		}

		[Fact]
		public void ClipboardCopiesAndPastesAndHidesUnlessAnotherFieldIsSelected()
		{
			// The copy buffer is emptied so that anything pasted can only come from the copy
			// click. Both buttons start inactive.
			GUIUtility.systemCopyBuffer = "";
			GameObject copy = new GameObject("Copy"), paste = new GameObject("Paste");
			copy.SetActive(false);
			paste.SetActive(false);
			var clipboard = Scene.Add<Clipboard>().Set("_copyBtn", copy).Set("_pasteBtn", paste);
			// Builds a 200 by 40 input field at height pY holding pText, with a ClipboardUtility
			// on the same object.
			ClipboardUtility Field(string pText, float pY)
			{
				var go = new GameObject("Field", typeof(RectTransform));
				go.transform.position = new Vector3(0, pY, 0);
				((RectTransform)go.transform).sizeDelta = new Vector2(200, 40);
				go.AddComponent<TMP_InputField>().text = pText;
				return go.AddComponent<ClipboardUtility>();
			}
			ClipboardUtility name = Field("Anna", 0), mail = Field("", 300);
			Engine.Step();

			name.OnSelect();
			// With the field at y 0, the clipboard ends at y 95. The field at y 300 later gives
			// 395, so in both cases the clipboard sits 95 above the selected field.
			Assert.Equal((true, false, 95f), (copy.activeSelf, paste.activeSelf, clipboard.transform.position.y));
			clipboard.OnCopyBtnClick();
			name.OnDeselect();
			mail.OnSelect();
			// Twenty frames pass after switching from one field to the other. The buttons must
			// still be shown, and paste is now offered because the buffer holds copied text.
			Engine.Step(20);
			Assert.Equal((true, true, 395f), (copy.activeSelf, paste.activeSelf, clipboard.transform.position.y));
			clipboard.OnPasteBtnClick();
			Assert.Equal("Anna", mail.GetComponent<TMP_InputField>().text);

			// The hide delay is real time: it runs out while the game is paused.
			Time.timeScale = 0;
			// The test sets timeScale to 0 before this deselect, so the 20 frames that follow
			// advance real time but not game time.
			mail.OnDeselect();
			Engine.Step(20);
			Assert.False(copy.activeSelf || paste.activeSelf);
		}

		[Fact]
		public void SoundButtonsPlayTheirSoundOnlyWhenInteractableAndForwardCancel()
		{
			Audio();
			// UIInput and SetSelectedGameObject work through an EventSystem, so one is created
			// first.
			new GameObject("EventSystem").AddComponent<EventSystem>();
			var button = Scene.Add<SoundButton>("Ok").Set("_buttonEvent", "event:/UI/Click");
			// A fresh UnityEvent is assigned before the reflection read below, so the cancel
			// listener is attached to that same instance.
			button.Set("CancelEvent", new UnityEngine.Events.UnityEvent());
			int clicks = 0, cancels = 0;
			button.onClick.AddListener(() => clicks++);
			((UnityEngine.Events.UnityEvent)typeof(SoundButton).GetField("CancelEvent", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(button)).AddListener(() => cancels++);
			Engine.Step();

			UIInput.Click(button.gameObject);
			EventSystem.current.SetSelectedGameObject(button.gameObject);
			UIInput.Submit();
			UIInput.Cancel();
			button.interactable = false;
			UIInput.Click(button.gameObject);
			// A click and a submit give 2 clicks, and the cancel gives 1. The click made after
			// interactable is turned off adds neither a click nor a sound, so the sound count
			// stays at 2.
			Assert.Equal((2, 1, 2), (clicks, cancels, Device.Events.Count(e => e.Path == "event:/UI/Click")));
		}

		[Fact]
		public void APolygonButtonIsHoveredAndClickedOnlyInsideItsShape()
		{
			Audio();
			new GameObject("EventSystem").AddComponent<EventSystem>();
			var go = new GameObject("Map", typeof(RectTransform));
			go.transform.position = new Vector3(500, 500, 0);
			// A square 100 wide, moved 50 to the right by the collider offset: local x 0 to 100 is inside.
			var shape = go.AddComponent<PolygonCollider2D>();
			shape.points = new[] { new Vector2(-50, -50), new Vector2(50, -50), new Vector2(50, 50), new Vector2(-50, 50) };
			shape.offset = new Vector2(50, 0);
			var button = go.AddComponent<Polygon2DButton>();
			int clicks = 0;
			button.onClick.AddListener(() => clicks++);
			// Pointer positions are offsets from the object's position of (500, 500). With the
			// collider offset, local x 25 is inside the square and local x 125 is outside it.
			PointerEventData At(float pX) => new PointerEventData(EventSystem.current) { position = new Vector2(500 + pX, 500) };

			// The hover test moves the pointer before clicking at the same point, and IsHovered is
			// asserted to follow the latest move.
			button.OnPointerMove(At(25));
			button.OnPointerClick(At(25));
			Assert.Equal((true, 1), (button.IsHovered, clicks));
			button.OnPointerMove(At(125));
			button.OnPointerClick(At(125));
			Assert.Equal((false, 1), (button.IsHovered, clicks));
		}

		/// <summary>
		/// Keeps the task returned by the base Awake, so tests can wait for it to finish and then
		/// read its bool result.
		/// </summary>
		private class DebugScene : BaseDebugManager
		{
			public Task<bool> Started;
			protected override Task<bool> Awake() => Started = base.Awake();
		}

		/// <summary>
		/// Builds an inactive manager object holding UserData and a LocalizationManager with its
		/// two table names, parented under the debug scene root. Returns the scene component and
		/// the managers so tests can check both.
		/// </summary>
		private static (DebugScene, GameObject) DebugStart()
		{
			var managers = new GameObject("GlobalManagers");
			managers.SetActive(false);
			managers.AddComponent<UserData>();
			managers.AddComponent<LocalizationManager>().Set("_uiTableName", "UI").Set("_rpgTableName", "RPG");
			var root = new GameObject("DebugScene");
			managers.transform.SetParent(root.transform);
			using (Engine.Loading())
				return (root.AddComponent<DebugScene>().Set("_globalManagerGo", managers), managers);
		}

		[Fact]
		public void ADebugSceneStartedAloneTurnsOnTheGlobalManagers()
		{
			var (debug, managers) = DebugStart();
			Assert.True(Engine.RunUntil(() => debug.Started.IsCompleted, 20));
			Assert.True(debug.Started.Result);
			// After a lone start, the managers are active and no longer parented to the debug
			// scene root.
			Assert.Equal((true, null), (managers.activeInHierarchy, managers.transform.parent));
			Assert.True(LocalizationManager.Instance.IsReady);

			// Started again from the game, the scene's own copy of the managers is dropped.
			var (again, copy) = DebugStart();
			Assert.True(Engine.RunUntil(() => again.Started.IsCompleted, 5));
			// One more frame runs before the test checks that the second copy compares equal to
			// null.
			Engine.Step();
			Assert.Equal((false, true), (again.Started.Result, copy == null));
		}
	}
}
