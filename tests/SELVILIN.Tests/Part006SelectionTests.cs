/*
 * Tests the character-selection screen end to end. OpenScreen builds three registered scenes, and
 * the middle one holds a TestChooseScreen wired to two selectable characters, a canvas info frame
 * and a hidden confirm panel. Each test then drives that screen through pointer input, submit
 * events or the screen's own button handlers. The hover test reads the frame text, the frame's x
 * position and the outline colours. The selection tests use Engine.RunUntil to wait for the
 * characters' walks to end, and the confirm and main-menu tests watch scene loads. Every test
 * calls OpenScreen first, because it fills the fields the tests read.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace SELVILIN.Tests
{
	public class Part006SelectionTests : EngineTest
	{
		/// <summary>The typed screen with its info frame, as a game's own screen (019 GGJChooseYourCharacter) closes it.</summary>
		public class TestChooseScreen : ChooseYourCharacter<BaseCharacterChoose, ICharacterInfo, BaseCharacterInfoFrame<ICharacterInfo>>
		{
			/// <summary>
			/// Holds the loading scene the screen passes when the game starts. It stays invalid
			/// until the confirm path finishes, and the confirm test polls it with IsValid.
			/// </summary>
			public UnityEngine.SceneManagement.Scene Started;
			protected override void SendStartGameData(UnityEngine.SceneManagement.Scene pLoadingScene) => Started = pLoadingScene;
		}

		private TestChooseScreen _screen;
		private PlayerCharacterController _anna, _ben;
		private Camera _camera;
		private RectTransform _frame;
		private TMPro.TextMeshProUGUI _name;
		private GameObject _confirm;
		private Button _confirmBtn;

		/// <summary>The scenes Title, CharacterSelect and Game, in that build order; CharacterSelect holds the screen:
		/// a camera 10 m in front of Anna (x 0) and Ben (x 3), each a selectable character with an outlined
		/// FlatKit material and a trigger box, a 1920 px canvas with a 500 px info frame 40 px from the edge.</summary>
		private void OpenScreen()
		{
			Part006CharacterTests.Audio();
			Engine.RegisterScene("Title", s => new GameObject("Title"));
			Engine.RegisterScene("CharacterSelect", s =>
			{
				_camera = Scene.Add<Camera>();
				// The camera sits at height 0.25, the same height Point aims at, and 10 m behind
				// the characters' line at z 0.
				_camera.transform.position = new Vector3(0, 0.25f, -10);
				// The scene's input starts on the keyboard-and-mouse scheme, which the mouse press
				// in the hover test relies on.
				new GameObject("Input").AddComponent<PlayerInput>().Set("m_DefaultControlScheme", "Keyboard&Mouse");
				var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(GraphicRaycaster));
				((RectTransform)canvas.transform).sizeDelta = new Vector2(1920, 1080);
				_frame = (RectTransform)new GameObject("Info", typeof(RectTransform)).transform;
				_frame.SetParent(canvas.transform, false);
				_frame.sizeDelta = new Vector2(500, 300);
				// Anchors and pivot sit at the canvas's left middle, so anchoredPosition.x is the
				// frame's left edge measured from the canvas's left edge. It is 40 at the start,
				// and 1920 - 40 - 500 = 1380 when the frame is mirrored to the right side.
				_frame.anchorMin = _frame.anchorMax = _frame.pivot = new Vector2(0, 0.5f);
				_frame.anchoredPosition = new Vector2(40, 0);
				_name = new GameObject("Name").AddComponent<TMPro.TextMeshProUGUI>();
				_name.transform.SetParent(_frame, false);
				_confirm = new GameObject("Confirm");
				_confirm.transform.SetParent(canvas.transform, false);
				_confirmBtn = new GameObject("ConfirmBtn").AddComponent<Button>();
				_confirmBtn.transform.SetParent(_confirm.transform, false);
				// The confirm panel starts hidden, and the tests take its activeSelf as the sign
				// that a pick's walk has finished.
				_confirm.SetActive(false);
				_anna = Selectable("Anna", 0);
				_ben = Selectable("Ben", 3);
				// A picked character walks to Selected, a spot between the two characters that
				// faces the camera. Exit, at z 3, is given to the screen as _choosedTransform.
				var spot = new GameObject("Selected").transform;
				spot.position = new Vector3(1.5f, 0, -3);
				spot.forward = Vector3.back;
				var exit = new GameObject("Exit").transform;
				exit.position = new Vector3(1.5f, 0, 3);
				using (Engine.Loading())
				{
					var frame = _frame.gameObject.AddComponent<BaseCharacterInfoFrame<ICharacterInfo>>().Set("_nameTxt", _name);
					// _previousBuildIndex and _nextSceneBuildIndex are this scene's index minus
					// and plus one, so they point at Title and Game, which the main-menu and
					// confirm tests depend on. A LayerMask of -1 has every bit set, so the
					// character raycast accepts all layers.
					_screen = new GameObject("Screen").AddComponent<TestChooseScreen>().Set("_camera", _camera).Set("_confirmBtnSelectable", _confirmBtn)
						.Set("_eventSystem", Scene.Add<EventSystem>()).Set("_selectedTransform", spot).Set("_choosedTransform", exit)
						.Set("_fadeImage", new GameObject("Fade").AddComponent<Image>()).Set("_previousBuildIndex", s.buildIndex - 1).Set("_nextSceneBuildIndex", s.buildIndex + 1)
						.Set("_characterMask", (LayerMask)(-1)).Set("_characterInfoFrame", frame).Set("_confirmCharacterFrame", _confirm)
						.Set("_characters", new[] { Choice<BaseCharacterChoose>("Anna", _anna), Choice<BaseCharacterChoose>("Ben", _ben) }).Set("_raycaster", canvas.GetComponent<GraphicRaycaster>());
				}
			});
			Engine.RegisterScene("Game", s => new GameObject("Game"));
			// Loading the scene and then stepping twice lets the scene builder run and the screen
			// start before any test acts.
			SceneManager.LoadScene("CharacterSelect");
			Engine.Step(2);
		}

		/// <summary>
		/// Builds a character the screen can hover and pick. The trigger box is what the pointer
		/// hits and what the tests expect disabled while the character is picked. The Walking state
		/// with its IsWalking transitions lets the walks animate. The material uses the shader
		/// named by CharacterSelectable.FLATKIT_SHADER, so the outline colour that Outline reads
		/// exists.
		/// </summary>
		internal static PlayerCharacterController Selectable(string pName, float pX)
		{
			var character = Part006CharacterTests.Character<PlayerCharacterController>(new Vector3(pX, 0, 0), pName);
			character.GetComponent<CharacterController>().radius = 0.3f;
			character.Animator.AddState("Walking").AddTransition("Idle", "Walking", "IsWalking", true).AddTransition("Walking", "Idle", "IsWalking", false);
			character.gameObject.AddComponent<BoxCollider>().isTrigger = true;
			var material = new Material(Shader.Find(CharacterSelectable.FLATKIT_SHADER));
			character.gameObject.AddComponent<MeshRenderer>().material = material;
			character.gameObject.AddComponent<CharacterSelectable>().Set("_renderer", new Renderer[] { character.GetComponent<MeshRenderer>() });
			return character;
		}

		/// <summary>
		/// Builds a choice entry whose Name, Controller and OriginTransform properties are filled
		/// through their backing fields. The origin copies the controller's current position and
		/// facing, which is where a sent-back character returns: the second test checks Anna at
		/// Vector3.zero and Ben at (3, 0, 0).
		/// </summary>
		internal static C Choice<C>(string pName, BaseCharacterController pController) where C : BaseCharacterChoose, new()
		{
			var origin = new GameObject(pName + "Origin").transform;
			origin.position = pController.transform.position;
			origin.forward = pController.transform.forward;
			return new C().Set("<Name>k__BackingField", pName).Set("<Controller>k__BackingField", pController)
				.Set("<OriginTransform>k__BackingField", origin);
		}

		/// <summary>
		/// Moves the pointer to the screen projection of a point on the characters' line at the
		/// camera's height: x 0 for Anna, x 3 for Ben.
		/// </summary>
		private void Point(float pX) => DeviceInput.MovePointer(_camera.WorldToScreenPoint(new Vector3(pX, 0.25f, 0)));
		/// <summary>
		/// Reads the colour under CharacterSelectable.FLATKIT_OUTLINE. The first test expects
		/// yellow while a character is hovered and black once the pointer leaves.
		/// </summary>
		private static Color Outline(Component pCharacter) => pCharacter.GetComponent<MeshRenderer>().material.GetColor(CharacterSelectable.FLATKIT_OUTLINE);

		[Fact]
		public void HoverShowsTheInfoMirroredAndOutlinesClickWalksInAndShowsTheConfirm()
		{
			OpenScreen();
			Point(3);
			Engine.Step();
			// Hovering Ben at x 3 keeps the frame on the left, at 40 px.
			Assert.Equal(("Ben", 40f, true), (_name.text, _frame.anchoredPosition.x, _frame.gameObject.activeSelf));
			Assert.Equal(Color.yellow, Outline(_ben));
			Point(0);
			Engine.Step();
			// Hovering Anna at x 0 moves the frame to its mirrored place at 1380 and turns Ben's
			// outline back to black.
			Assert.Equal(("Anna", 1380f, Color.black), (_name.text, _frame.anchoredPosition.x, Outline(_ben)));

			DeviceInput.Press("<Mouse>/leftButton");
			Engine.Step();
			// The click disables the picked character's trigger box within one step, while the
			// walk to Selected may take up to 200 steps.
			Assert.False(_anna.GetComponent<BoxCollider>().enabled);
			Assert.True(Engine.RunUntil(() => _confirm.activeSelf, 200));
			Assert.True(_anna.transform.position == new Vector3(1.5f, 0, -3) && _anna.transform.forward == Vector3.back);
			// After the walk, the event system has the confirm button selected, so a submit goes
			// straight to confirm.
			Assert.Equal(_confirmBtn.gameObject, EventSystem.current.currentSelectedGameObject);
		}

		[Fact]
		public void ASecondPickSendsTheFirstBackAndBackSendsTheSecondBack()
		{
			OpenScreen();
			// Submit events sent directly to a character pick it without any pointer move.
			ExecuteEvents.Execute(_anna.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.submitHandler);
			Assert.True(Engine.RunUntil(() => _screen.IsSelected(_anna), 200));
			Assert.False(_anna.GetComponent<BoxCollider>().enabled);

			ExecuteEvents.Execute(_ben.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.submitHandler);
			// Picking Ben sends Anna back, so she is expected at her origin with her trigger box
			// enabled again.
			Assert.True(Engine.RunUntil(() => _screen.IsSelected(_ben) && _anna.GetComponent<BoxCollider>().enabled, 300));
			Assert.True(_anna.transform.position == Vector3.zero);

			// Back clears the selection and hides both the confirm panel and the info frame within
			// this call, with no step; only Ben's walk home needs steps.
			_screen.OnBackBtnClick();
			Assert.Null(_screen.CurrentSelectedCharacter);
			Assert.False(_confirm.activeSelf || _frame.gameObject.activeSelf);
			Assert.True(Engine.RunUntil(() => _ben.GetComponent<BoxCollider>().enabled, 300));
			Assert.True(_ben.transform.position == new Vector3(3, 0, 0));
		}

		[Fact]
		public void ConfirmWalksOutLoadsTheGameUnloadsTheMenuAndSendsTheStart()
		{
			OpenScreen();
			TestChooseScreen screen = _screen;
			// Index 1 is Ben, the second entry in _characters, and the returned task completes
			// when his pick has finished.
			System.Threading.Tasks.Task pick = screen.SelectCharacter(1);
			Assert.True(Engine.RunUntil(() => pick.IsCompleted, 200));

			int loads = 0;
			System.Action<UnityEngine.SceneManagement.Scene, LoadSceneMode> count = (s, m) => loads++;
			SceneManager.sceneLoaded += count;
			// Confirm is clicked twice in a row, yet the sceneLoaded counter must still show a
			// single load of Game.
			screen.OnConfirmBtnClick();
			screen.OnConfirmBtnClick();
			bool started = Engine.RunUntil(() => screen.Started.IsValid(), 400);
			SceneManager.sceneLoaded -= count;
			Assert.True(started);
			Assert.Equal(("Game", 1), (screen.Started.name, loads));
			// CharacterSelect is expected to be unloaded by the time the start data is sent.
			Assert.False(SceneManager.GetSceneByName("CharacterSelect").isLoaded);
		}

		[Fact]
		public void MainMenuButtonOpensThePreviousScene()
		{
			OpenScreen();
			// The previous build index is Title's, so after two steps Title is the active scene.
			_screen.OnMainMenuBtnClick();
			Engine.Step(2);
			Assert.Equal("Title", SceneManager.GetActiveScene().name);
		}
	}
}
