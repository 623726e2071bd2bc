/*
 * Tests TutorialManager with its TutorialFrame. Tutorials() builds localization, an event system
 * and a keyboard input controller. It also builds an inactive frame whose texts, image, arrows and
 * default button are children found by name. Its collection holds entry 0 with one page and entry
 * 4 with two pages. The test opens tutorials from the story and from the player, pages with UI
 * moves and cancels, and reads the children's texts and states.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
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
	public class Part001TutorialFrameTests : EngineTest
	{
		/// <summary>
		/// Adds a T on a new object with the given name under the parent, keeping local values.
		/// Text and transform.Find rely on these names.
		/// </summary>
		internal static T Child<T>(GameObject pParent, string pName) where T : Component
		{
			var child = new GameObject(pName).AddComponent<T>();
			child.transform.SetParent(pParent.transform, false);
			return child;
		}

		/// <summary>
		/// Each entry gets a single sprite, so only its first page has an image.
		/// </summary>
		private static TutorialEntry Entry(int pId, int pPages) => ScriptableObject.CreateInstance<TutorialEntry>().Set("_id", pId).Set("_pages", pPages).Set("_sprites", new[] { Sprite.Blank("page") });

		private static (TutorialManager, TutorialFrame) Tutorials()
		{
			Scene.Localization();
			new GameObject("EventSystem").AddComponent<EventSystem>();
			var input = Scene.Add<PlayerInput>().Set("m_DefaultControlScheme", UserInputController.KEYBOARD_CONTROL_SCHEME_NAME);
			using (Engine.Loading())
				Scene.Add<UserInputController>().Set("_input", input);
			var go = new GameObject("Tutorial");
			// The frame starts inactive; opening a tutorial activates it.
			go.SetActive(false);
			TutorialFrame frame = go.AddComponent<TutorialFrame>().Set("_image", Child<Image>(go, "Image")).Set("_title", Child<TextMeshProUGUI>(go, "Title"))
				.Set("_description", Child<TextMeshProUGUI>(go, "Description")).Set("_pageCountTxt", Child<TextMeshProUGUI>(go, "Pages"))
				.Set("_leftArrow", Child<Button>(go, "Left")).Set("_rightArrow", Child<Button>(go, "Right")).Set("_closeButtonTxt", Child<TextMeshProUGUI>(go, "Close"));
			// The default selected object is a TutorialButton tied back to the frame.
			frame.Set("_defaultSelectedGameObject", Child<TutorialButton>(go, "Button").Set("_frame", frame).gameObject);
			var collection = ScriptableObject.CreateInstance<TutorialCollection>().Set("_tutorialEntries", new List<TutorialEntry> { Entry(0, 1), Entry(4, 2) });
			return (Scene.Add<TutorialManager>().Set("_frame", frame).Set("_collection", collection), frame);
		}

		private static string Text(TutorialFrame pFrame, string pChild) => pFrame.transform.Find(pChild).GetComponent<TextMeshProUGUI>().text;

		[Fact]
		public void TheStoryOpensTheWelcomeFirstThenPagesThroughATutorialOnce()
		{
			var (manager, frame) = Tutorials();
			// The story's first tutorial shows the welcome before the inventory.
			Task story = manager.OpenTutorialFrameFromStory(TutorialManager.TUTORIAL_INVENTORY);
			Engine.Step();
			Assert.Equal(("Welcome", "Close"), (Text(frame, "Title"), Text(frame, "Close")));
			// Closing the welcome moves on to the inventory tutorial the story asked for.
			frame.TryClose();
			Engine.Step(2);

			Assert.Equal(("Inventory", "1/2", "Your items are here.", "Next"), (Text(frame, "Title"), Text(frame, "Pages"), Text(frame, "Description"), Text(frame, "Close")));
			// On page 1 the left arrow is hidden, the right arrow is shown, and the page's sprite
			// is displayed.
			Assert.Equal((false, true, true), (frame.transform.Find("Left").gameObject.activeSelf, frame.transform.Find("Right").gameObject.activeSelf, frame.transform.Find("Image").GetComponent<Image>().enabled));
			UIInput.Move(MoveDirection.Right);
			// Page 2 is the last page, so the button reads Close, and it has no sprite, so the
			// image is off.
			Assert.Equal(("2/2", "Drag an item to use it.", "Close", false), (Text(frame, "Pages"), Text(frame, "Description"), Text(frame, "Close"), frame.transform.Find("Image").GetComponent<Image>().enabled));
			Engine.Step(10);
			UIInput.Move(MoveDirection.Left);
			Assert.Equal(("1/2", "Next"), (Text(frame, "Pages"), Text(frame, "Close")));
			Engine.Step(5);
			UIInput.Cancel();
			// Cancel closes the frame and completes the story's task.
			Assert.True(Engine.RunUntil(() => story.IsCompleted, 5));
			Assert.False(frame.gameObject.activeSelf);
			// PageTime holds one time per page: 0.2 matches the ten frames spent on page 2.
			// Rounding keeps float error out of the check.
			Assert.Equal(new[] { 0.12f, 0.2f }, System.Array.ConvertAll(frame.PageTime, t => (float)System.Math.Round(t, 2)));

			// The story shows it once; the player can open it again.
			Assert.True(manager.OpenTutorialFrameFromStory(TutorialManager.TUTORIAL_INVENTORY).IsCompleted);
			// Opened by the player, the same tutorial shows again, and Close ends that task.
			Task player = manager.OpenTutorialFrameFromPlayer(TutorialManager.TUTORIAL_INVENTORY);
			Engine.Step();
			Assert.True(frame.gameObject.activeSelf);
			frame.Close();
			Assert.True(Engine.RunUntil(() => player.IsCompleted, 5));
		}
	}
}
