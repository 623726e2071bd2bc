/*
 * Checks two prototype behaviours using frame stepping and simulated device input. The first is a
 * click-to-move component that puts a marker on the collider under the pointer and moves the
 * player toward it while the button is held. The second is game rules that destroy a book once the
 * player's collider reaches it and add a "Book" button to the theatre button bar. Each test sets
 * its references inside an Engine.Loading block before stepping frames.
 */
using SELVILIN.GGJ.TheatreScripts;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.StandIn;
using UnityEngine.UIElements;
using Xunit;

namespace SELVILIN.Tests
{
	public class Part019PrototypeTests : EngineTest
	{
		[Fact]
		public void PointerMarksTheObjectUnderItAndAClickSendsThePlayerTowardIt()
		{
			var player = Part006CharacterTests.Character<PlayerCharacterController>(Vector3.zero, "Player");
			var box = new GameObject("Box").AddComponent<BoxCollider>();
			box.transform.position = new Vector3(3, 0.5f, 0);
			var camera = new GameObject("Camera").AddComponent<Camera>();
			// The camera sits 10 above the box's x and is pitched 90° to look straight down, so a
			// ray from the screen centre goes down through x 3 and hits the box.
			camera.transform.SetPositionAndRotation(new Vector3(3, 10, 0), Quaternion.Euler(90, 0, 0));
			var marker = new GameObject("Marker");
			using (Engine.Loading())
			{
				var click = player.gameObject.AddComponent<ClickToMove>();
				click._cam = camera;
				click.mouseClickCursor = marker;
			}
			Engine.Step(5);

			DeviceInput.MovePointer(new Vector2(Screen.width / 2f, Screen.height / 2f));
			Engine.Step();
			Assert.Equal(box.transform.position, marker.transform.position);
			DeviceInput.Press("<Mouse>/leftButton");
			Engine.Step(10);
			DeviceInput.Release("<Mouse>/leftButton");
			// Crossing x 0.1 only shows the player moved toward the box at x 3, not that it
			// arrived.
			Assert.True(player.transform.position.x > 0.1f);
		}

		[Fact]
		public void WalkingIntoTheBookTakesItOnceAndAddsABookButton()
		{
			var book = new GameObject("Book").AddComponent<BoxCollider>();
			book.transform.position = new Vector3(0, 0, 2);
			var player = new GameObject("Player").AddComponent<BoxCollider>();
			GUIActionButtons buttons;
			using (Engine.Loading())
			{
				buttons = Scene.Add<GUIActionButtons>("Buttons");
				var bar = new VisualElement { name = "TheatreButtons" };
				buttons.GetComponent<UIDocument>().rootVisualElement.Add(bar);
				var rules = Scene.Add<GameRules>();
				rules.bookPickup = book;
				rules.player = player;
				rules.GUIActionButtons = buttons;
			}
			Engine.Step();
			var bar2 = buttons.canvas.rootVisualElement.Q<VisualElement>("TheatreButtons");
			// The bar starts empty, so the single child found later proves exactly one button was
			// added.
			Assert.Empty(bar2.Children());

			// Default box colliders are one unit wide, so at z 1.5 the player spans 1 to 2 and
			// overlaps the book's 1.5 to 2.5.
			player.transform.position = new Vector3(0, 0, 1.5f);
			Engine.Step(3);
			// Unity's overloaded == reports a destroyed object as null, so this checks the book
			// was destroyed.
			Assert.True(book == null);
			var added = Assert.Single(bar2.Children());
			Assert.Equal("Book", ((UnityEngine.UIElements.Button)added).text);
			added.SendEvent(new MouseEnterEvent());
			Assert.True(buttons.IsOverSomeButton);
			added.SendEvent(new MouseLeaveEvent());
			Assert.False(buttons.IsOverSomeButton);
		}
	}
}
