/*
 * Drives the SELVILIN UI components through frames and simulated input and checks their visible
 * state. The components covered are input validators, selection swipers, a fill bar, the confirm
 * and tooltip windows, tabs, text links, a resizable scrollbar, a raycast mask, a solar model and
 * a door. Most tests create objects inside Engine.Loading() and inject private serialized fields
 * by name with Set. They then call public members or use UIInput and advance time with Engine.Step
 * or Engine.RunUntil. Field, Tooltip and LinkText build the shared setups; Check turns a
 * validation into one comparable string.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SELVILIN.Extensions;
using SELVILIN.PlayerInputs;
using SELVILIN.UI;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;
using UnityEngine.StandIn;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace SELVILIN.Tests
{
	public class Part005UiTests : EngineTest
	{
		/// <summary>
		/// Only needed as the type argument of BaseControlSprite&lt;Act&gt;; one member is enough.
		/// </summary>
		private enum Act { Jump }

		/// <summary>
		/// Builds a validator wired to its own input field, background image and icon, with red,
		/// yellow and white as the invalid, selected and unselected colours the tests compare
		/// against. The Set keys are the validator's private field names as strings, so they must
		/// follow those fields.
		/// </summary>
		private static (T, TMP_InputField, Image) Field<T>(UnityEventBool pOnValidChange) where T : IconedInputFieldValidator
		{
			using (Engine.Loading())
			{
				var input = Scene.Add<TMP_InputField>();
				input.textComponent = Scene.Add<TextMeshProUGUI>();
				input.placeholder = Scene.Add<TextMeshProUGUI>();
				var icon = Scene.Add<Image>();
				var validator = Scene.Add<T>().Set("_inputText", input).Set("_inputImage", Scene.Add<Image>()).Set("_icon", icon)
					.Set("_invalidColor", Color.red).Set("_selectedColor", Color.yellow).Set("_unselectedColor", Color.white)
					.Set("_OnValidChange", pOnValidChange);
				return (validator, input, icon);
			}
		}

		/// <summary>
		/// Returns "valid" or the validator's ErrorKey, so a single string checks both the outcome
		/// and the reason.
		/// </summary>
		private static string Check(IconedInputFieldValidator pValidator, TMP_InputField pInput, string pText)
		{
			pInput.text = pText;
			pValidator.CheckValidity();
			return pValidator.IsValid ? "valid" : pValidator.ErrorKey;
		}

		[Fact]
		public void HandleFieldReportsErrorsAndRaisesValidityChanges()
		{
			var changes = new List<bool>();
			var onChange = new UnityEventBool();
			onChange.AddListener(changes.Add);
			var (handle, input, icon) = Field<HandleInputFiledValidator>(onChange);

			Assert.Equal("TextTooShort", Check(handle, input, "jo"));
			handle.OnDeselect();
			Assert.Equal(Color.red, icon.color);
			Assert.Equal("valid", Check(handle, input, "joe"));
			handle.OnDeselect();
			Assert.Equal((Color.white, Color.white), (icon.color, input.placeholder.color));
			Assert.Equal("UpperCase", Check(handle, input, "Joe"));
			// Validity events fire only on a change: the first invalid check raises nothing, "joe"
			// raises true, and "Joe" raises false.
			Assert.Equal(new[] { true, false }, changes);
		}

		[Fact]
		public void LengthFieldsCheckBothBoundsAndDisablingResetsTheColour()
		{
			var (password, pwInput, _) = Field<PasswordInputFieldValidator>(new UnityEventBool());
			var (text, textInput, icon) = Field<TextInputFieldValidator>(new UnityEventBool());

			// Passwords accept 1 to 50 characters: empty is too short and 51 is too long.
			Assert.Equal(new[] { "PasswordTooShort", "PasswordTooLong", "valid" },
				new[] { Check(password, pwInput, ""), Check(password, pwInput, new string('x', 51)), Check(password, pwInput, "x") });
			// Plain text has the same bounds: 50 passes, while empty and 51 fail.
			Assert.Equal(new[] { "valid", "TextTooShort", "TextTooLong" },
				new[] { Check(text, textInput, new string('x', 50)), Check(text, textInput, ""), Check(text, textInput, new string('x', 51)) });

			text.OnSelect();
			Assert.Equal(Color.yellow, icon.color);
			// Deactivating the object returns the icon from the selected yellow to the unselected
			// white.
			text.gameObject.SetActive(false);
			Assert.Equal(Color.white, icon.color);
		}

		[Fact]
		public void ColorSelectorForwardsThePickedColour()
		{
			// ColorSelector and its SelectColor and DebugColor methods are reached by name through
			// reflection, from the assembly that holds InputFieldValidator.
			Type type = typeof(InputFieldValidator).Assembly.GetType("SELVILIN.UI.ColorSelector");
			var onSelect = new UnityEventColor();
			Component selector = new GameObject().AddComponent(type).Set("_OnSelectColor", onSelect);
			onSelect.AddListener(c => type.GetMethod("DebugColor").Invoke(selector, new object[] { c }));

			type.GetMethod("SelectColor").Invoke(selector, new object[] { Color.green });

			// SelectColor raises _OnSelectColor, whose listener calls DebugColor, so the first log
			// line carries the picked colour.
			Assert.Equal("OnSelectColor invoked with color " + Color.green, Logs[0].text);
		}

		[Fact]
		public void GameObjectSwiperShowsOneObjectOnRealChanges()
		{
			GameObject on, off;
			SelectGameObjectSwiper swiper;
			using (Engine.Loading())
			{
				on = new GameObject("on");
				off = new GameObject("off");
				swiper = Scene.Add<SelectGameObjectSwiper>().Set("_selectedGo", on).Set("_unselectedGo", off);
			}

			// Both objects stay active here, because false is treated as no change; only the next
			// two assignments swap which object is shown.
			swiper.IsSelected = false;
			Assert.Equal((true, true), (on.activeSelf, off.activeSelf));
			swiper.IsSelected = true;
			Assert.Equal((true, false), (on.activeSelf, off.activeSelf));
			swiper.IsSelected = false;
			Assert.Equal((false, true), (on.activeSelf, off.activeSelf));
		}

		[Fact]
		public void SpriteSwiperInvertsTheShownSprite()
		{
			Sprite on = Sprite.Blank("on"), off = Sprite.Blank("off");
			Image image;
			SelectSpriteSwiper swiper;
			using (Engine.Loading())
				swiper = Scene.Add<SelectSpriteSwiper>().Set("_selectedSprite", on).Set("_unselectedSprite", off).Set("_image", image = Scene.Add<Image>());

			// Starting unselected, the first inversion shows the selected sprite and the second
			// brings back the unselected one.
			swiper.InvertValue();
			Assert.Same(on, image.sprite);
			swiper.InvertValue();
			Assert.Same(off, image.sprite);
		}

		[Fact]
		public void CircleBarScalesItsImageAndFillsByValue()
		{
			Image image, fill;
			CircleBar bar;
			using (Engine.Loading())
			{
				var go = new GameObject("bar", typeof(RectTransform));
				((RectTransform)go.transform).sizeDelta = new Vector2(200, 100);
				bar = go.AddComponent<CircleBar>().Set("_initialImageSize", new Vector2(120, 60)).Set("_initialCircleSize", new Vector2(100, 100))
					.Set("_image", image = Scene.Add<Image>()).Set("_fill", fill = Scene.Add<Image>()).Set("_max", 200f);
			}
			// After one frame the image width follows the rect: 200 over a 100 circle width
			// doubles 120 to 240, and 100 over 100 keeps the height at 60.
			Engine.Step();

			Assert.Equal(new Vector2(240, 60), image.rectTransform.rect.size);
			// 50 of a 200 maximum gives a quarter fill; IsFilled turns true only when the value
			// reaches 200.
			bar.Value = 50;
			Assert.Equal((0.25f, false), (fill.fillAmount, bar.IsFilled));
			bar.Value = 200;
			Assert.True(bar.IsFilled);
		}

		[Fact]
		public void SolarModelPlacesTheSunAndItsRadiance()
		{
			var sun = new SolarModel().Set("_model", SolarModel.ModelType.Advanced).Set("_latitude", 45f).Set("_uTC", (byte)1);

			// At 13:00 with a UTC offset of 1 on this date the hour angle is expected at 0, and
			// the elevation just under 90 − 45.
			sun.Init(new DateTime(2026, 3, 21, 13, 0, 0));
			Assert.Equal(0f, sun.HourAngle);
			Assert.InRange(sun.Elevation, 44.5f, 44.7f);
			Assert.True(sun.TotalRadiance > 0);

			// After ManualUpdate(1f) the hour angle is expected to read 180, with no radiance
			// left.
			sun.ManualUpdate(1f);
			Assert.Equal((180f, 0f), (sun.HourAngle, sun.TotalRadiance));
			Assert.Equal(90000f, sun.ToLux(683.5f));
		}

		[Fact]
		public void TextUtilityPrintsPercentAndRichTextWrapsStyles()
		{
			TextMeshProUGUI text;
			TextMeshProUtility printer;
			using (Engine.Loading())
				printer = Scene.Add<TextMeshProUtility>().Set("_text", text = Scene.Add<TextMeshProUGUI>());

			// 0.456 is printed as a whole percentage, so 45.6 rounds up to "46".
			printer.PrintPercentValue(0.456f);
			Assert.Equal("46", text.text);
			// UpperCase changes the text itself, Bold and Italic become tags with b outside i, and
			// SmallCaps adds nothing.
			Assert.Equal("<b><i>HI</i></b>", "Hi".ToRichText(FontStyles.Bold | FontStyles.Italic | FontStyles.UpperCase));
			Assert.Equal("hi", "Hi".ToRichText(FontStyles.LowerCase | FontStyles.SmallCaps));
		}

		[Fact]
		public void ControlMapShowsTheIconOfANamedControl()
		{
			Sprite south = Sprite.Blank("A");
			var pad = ScriptableObject.CreateInstance<GamepadSprites>().Set("_southButton", south);
			Image image;
			TextMeshProUGUI label;
			BaseControlSprite<Act> control;
			using (Engine.Loading())
				control = Scene.Add<BaseControlSprite<Act>>().Set("m_Image", image = Scene.Add<Image>()).Set("m_Text", label = Scene.Add<TextMeshProUGUI>());

			// The label is shown first by a text-only SetSprite; mapping "buttonSouth" must then
			// set the pad's south sprite and hide that label.
			control.SetSprite(null, "Space");
			pad.UpdateControlSprite(control, "buttonSouth");

			Assert.Equal((south, false), (image.sprite, label.gameObject.activeSelf));
			// A mobile sprite set returns null for a control it has no sprite for.
			Assert.Null(ScriptableObject.CreateInstance<MobileSprites>().GetControlSprite("DoubleTap"));
		}

		[Fact]
		public void ConfirmWindowShowsItsTextsAndGivesTheClickedChoice()
		{
			TextMeshProUGUI title, message;
			ConfirmWindow window;
			var texts = Scene.Localization();
			using (Engine.Loading())
				window = Scene.Add<ConfirmWindow>().Set("_titleTxt", title = Scene.Add<TextMeshProUGUI>()).Set("_msgTxt", message = Scene.Add<TextMeshProUGUI>());
			// The window starts hidden; DisplayConfirm activates it and the task stays pending
			// until a button is clicked.
			window.gameObject.SetActive(false);

			Task<int> choice = window.DisplayConfirm("DefinitiveAction", "ConfirmLevelUpTxt");
			Engine.Step(3);
			// The title must hold the localized text rather than the raw key.
			Assert.NotEqual("DefinitiveAction", title.text);
			Assert.Equal((true, false, texts.UI("DefinitiveAction"), texts.UI("ConfirmLevelUpTxt")), (window.gameObject.activeSelf, choice.IsCompleted, title.text, message.text));
			// The clicked index becomes the task result, and the window hides itself again.
			window.OnBtnClick(1);
			Assert.True(Engine.RunUntil(() => choice.IsCompleted, 3));
			Assert.Equal((1, false), (choice.Result, window.gameObject.activeSelf));
		}

		[Fact]
		public void DoorOpensAndClosesInTurnThroughItsAnimator()
		{
			var go = new GameObject("Door");
			Animator animator = go.AddComponent<Animator>();
			// The Open, HalfOpen and Close states each last 0.5 s. IsOpen and IsHalfOpen enter
			// Open or HalfOpen from any state, and clearing either flag passes through Close to
			// Closed.
			animator.AddState("Closed").AddState("Open", 0.5f).AddState("HalfOpen", 0.5f).AddState("Close", 0.5f)
				.AddTransition(null, "Open", "IsOpen", true).AddTransition(null, "HalfOpen", "IsHalfOpen", true)
				.AddTransition("Open", "Close", "IsOpen", false).AddTransition("HalfOpen", "Close", "IsHalfOpen", false).AddTransition("Close", "Closed");
			Door door;
			using (Engine.Loading())
				door = go.AddComponent<Door>().Set("_animator", animator);

			// The first interaction opens the door and its task ends once the animator is in Open;
			// the second closes it and clears both flags.
			Task open = door.Interaction();
			Assert.True(Engine.RunUntil(() => open.IsCompleted, 60));
			Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Open"));
			Task close = door.Interaction();
			Assert.True(Engine.RunUntil(() => close.IsCompleted, 60));
			Assert.Equal((false, false), (door.IsOpen, door.IsHalfOpen));

			// Half open is not open: the next interaction opens fully and drops the half-open flag.
			Task half = door.HalfOpen();
			Assert.True(Engine.RunUntil(() => half.IsCompleted, 60));
			Task full = door.Interaction();
			Assert.True(Engine.RunUntil(() => full.IsCompleted, 60));
			Assert.Equal((true, false), (door.IsOpen, door.IsHalfOpen));
		}

		/// <summary>
		/// Builds a tooltip of 200 by 100 whose localized content is copied into a text by the
		/// listener, plus an icon target at (50, 1060), near the top-left of the 1920 x 1080
		/// screen. The string event points at the RPG table, and Open's key is expected to pick the
		/// entry.
		/// </summary>
		private static (TooltipWindow, TMP_Text, TMP_Text, Image, RectTransform) Tooltip()
		{
			Scene.Localization();
			var content = Scene.Add<TextMeshProUGUI>();
			TMP_Text title = Scene.Add<TextMeshProUGUI>();
			Image icon = Scene.Add<Image>();
			LocalizeStringEvent text;
			TooltipWindow window;
			using (Engine.Loading())
			{
				text = Scene.Add<LocalizeStringEvent>().Set("m_StringReference", new LocalizedString("RPG", ""));
				window = new GameObject("Tooltip", typeof(RectTransform)).AddComponent<TooltipWindow>()
					.Set("_titleIcon", icon).Set("_title", title).Set("_contentLocalizeStringEvent", text);
			}
			text.OnUpdateString.AddListener(s => content.text = s);
			((RectTransform)window.transform).sizeDelta = new Vector2(200, 100);
			var target = (RectTransform)new GameObject("Icon", typeof(RectTransform)).transform;
			target.position = new Vector3(50, 1060, 0);
			return (window, title, content, icon, target);
		}

		[Fact]
		public void TooltipOpensAfterItsDelayWithLocalizedContentKeptOnScreen()
		{
			var (window, title, content, icon, target) = Tooltip();
			window.Open("melee", "Melee", Sprite.Blank("sword"), target);
			// The opening is delayed: the window is still hidden after 45 frames but shown after
			// 55.
			Engine.Step(45);
			Assert.False(window.gameObject.activeSelf);
			Engine.Step(10);

			// Worked position, assuming a centred pivot: x 50 is pushed to 100 + 5 = 105, and y
			// 1060 + 30 = 1090 is brought down to 1080 − 50 − 5 = 1025.
			Assert.Equal((true, "Melee", "Fighting up close.", true), (window.gameObject.activeSelf, title.text, content.text, icon.enabled));
			// 30 above the icon, then pushed back inside the 1920 x 1080 screen with a 5 pixel margin.
			Assert.Equal(new Vector3(105, 1025, 0), window.transform.position);
		}

		[Fact]
		public void CancelledTooltipStaysHiddenAndAnImmediateOneHidesAMissingIcon()
		{
			var (window, _, _, icon, target) = Tooltip();
			window.Open("melee", "Melee", Sprite.Blank("sword"), target);
			Engine.Step(10);
			// Cancelling within the delay means the pending open never shows the window.
			window.Cancel(false);
			Engine.Step(60);
			Assert.False(window.gameObject.activeSelf);

			// The immediate flag shows the window at once, and a null sprite disables the title
			// icon.
			window.Open("melee", "Melee", null, target, true);
			Assert.Equal((true, false), (window.gameObject.activeSelf, icon.enabled));
		}

		[Fact]
		public void TabSwitchShowsItsPageChainsItsItemsAndSelectsItsTarget()
		{
			// An EventSystem must exist for tab selection and the EventSystem.current checks.
			new GameObject("EventSystem").AddComponent<EventSystem>();
			var selected = ColorBlock.defaultColorBlock;
			selected.normalColor = Color.yellow;
			TabGroup group;
			TabButton[] tabs = new TabButton[2];
			GameObject[] pages = new GameObject[2];
			Button[] items = new Button[2];
			using (Engine.Loading())
			{
				items[0] = Scene.Add<Button>();
				items[1] = Scene.Add<Button>();
				// Only tab 1 applies this map on select, so the items' navigation is chained only
				// after tab 1 is chosen.
				var map = Scene.Add<NavigationMap>().Set("_selectables", items);
				group = Scene.Add<TabGroup>().Set("_tabs", tabs).Set("_selectedTabColorBlock", selected).Set("_normalTabColorBlock", ColorBlock.defaultColorBlock);
				for (int i = 0; i < 2; i++)
				{
					pages[i] = new GameObject("page" + i);
					tabs[i] = Scene.Add<TabButton>("tab" + i).Set("_tabGroup", group).Set("_goToDisplay", pages[i])
						.Set("_navigationMapOnSelect", i == 1 ? new[] { map } : new NavigationMap[0]);
					tabs[i].GoToSelectOnAction = items[i].gameObject;
				}
			}
			TabButton changed = null;
			group.OnActiveTabChange = t => changed = t;
			bool cancelled = false;
			group.OnCancel = () => cancelled = true;

			// Clicking tab 1 shows its page, hides the other, gives it the yellow selected colours
			// and reports it through OnActiveTabChange.
			UIInput.Click(tabs[1].gameObject);
			Assert.Equal((false, true, Color.yellow, tabs[1]), (pages[0].activeSelf, pages[1].activeSelf, tabs[1].colors.normalColor, changed));
			// The map chains the items in a loop, so moving down from the last item returns to the
			// first.
			Assert.Equal((items[1], items[0]), (items[0].navigation.selectOnDown, items[1].navigation.selectOnDown));
			// The item in GoToSelectOnAction is selected only after a frame.
			Engine.Step();
			Assert.Same(items[1].gameObject, EventSystem.current.currentSelectedGameObject);

			EventSystem.current.SetSelectedGameObject(tabs[0].gameObject);
			// Submitting on tab 0 switches back and restores tab 1's default colours; Cancel
			// reaches the group's OnCancel.
			UIInput.Submit();
			UIInput.Cancel();
			Assert.Equal((true, false, Color.white, true), (pages[0].activeSelf, pages[1].activeSelf, tabs[1].colors.normalColor, cancelled));
		}

		[Fact]
		public void EmailFieldAcceptsAnAddressAndCentresTextThatFits()
		{
			var (email, input, _) = Field<EmailInputFieldValidator>(new UnityEventBool());
			Assert.Equal(new[] { "valid", "EmailWrongFormat" }, new[] { Check(email, input, "ann@example.com"), Check(email, input, "ann at example") });

			var text = Scene.Add<TextMeshProUGUI>();
			text.rectTransform.sizeDelta = new Vector2(600, 40);
			email.Set("_text", text);
			text.text = new string('x', 40);
			// Forty characters do not fit the 600 wide text and stay top-left; the shorter address
			// is centred with 150 of margin on each side.
			email.CheckTruncate();
			Assert.Equal(TextAlignmentOptions.TopLeft, text.alignment);
			text.text = "ann@example.com";
			email.CheckTruncate();
			Assert.Equal((TextAlignmentOptions.Center, new Vector4(150, 0, 150, 0)), (text.alignment, text.margin));
		}

		/// <summary>A 400 x 100 text filling the screen's bottom-left corner; at size 20 each character is 10 wide.</summary>
		private static T LinkText<T>(string pText) where T : Component
		{
			var text = Scene.Add<TextMeshProUGUI>();
			text.fontSize = 20;
			text.text = pText;
			text.rectTransform.sizeDelta = new Vector2(400, 100);
			text.transform.position = new Vector3(200, 50, 0);
			return text.gameObject.AddComponent<T>();
		}

		/// <summary>
		/// y 90 lies inside the 0 to 100 height of the LinkText rectangle.
		/// </summary>
		private static PointerEventData ClickAt(float pX) => new PointerEventData(EventSystem.current) { position = new Vector2(pX, 90) };

		[Fact]
		public void EventLinkRaisesTheIdOfTheClickedLinkOnly()
		{
			var link = LinkText<TextMeshProEventLink>("Read <link=\"rules\">the rules</link> now");
			var clicked = new List<string>();
			link.OnLinkClicked = new UnityEngine.Events.UnityEvent<string>();
			link.OnLinkClicked.AddListener(clicked.Add);

			// With ten units per character, "Read " covers 0 to 50 and the link 50 to 140: x 15
			// misses the link and x 65 hits it.
			link.OnPointerClick(ClickAt(15));
			link.OnPointerClick(ClickAt(65));
			Assert.Equal(new[] { "rules" }, clicked);
		}

		[Fact]
		public void HyperLinkOpensTheClickedAddress()
		{
			var link = LinkText<TextMeshProHyperLink>("See <link=\"https://example.com\">site</link>");
			// The text reference is assigned by hand, since it is not set on the component here.
			link.Set("m_TextMeshPro", link.GetComponent<TMP_Text>());

			// "See " covers 0 to 40, so x 45 falls on "site"; opening the address is checked
			// through the log line.
			link.OnPointerClick(ClickAt(45));
			Assert.Equal("OpenURL: https://example.com", Logs[0].text);
		}

		[Fact]
		public void ScrollbarTakesTheSpriteOfTheClosestHandleLength()
		{
			Sprite small = Sprite.Blank("small"), large = Sprite.Blank("large");
			ResizableScrollBar.ScrollBarSprites Entry(float pHeight, Sprite pSprite) =>
				(ResizableScrollBar.ScrollBarSprites)((object)new ResizableScrollBar.ScrollBarSprites()).Set("_size", new Vector2(20, pHeight)).Set("_normalSprite", pSprite);
			var handle = Scene.Add<Image>();
			ResizableScrollBar bar;
			using (Engine.Loading())
				bar = Scene.Add<ResizableScrollBar>().Set("_scrollBarSprites", new[] { Entry(50, small), Entry(200, large) });
			bar.targetGraphic = handle;
			bar.direction = Scrollbar.Direction.BottomToTop;

			// A 160 handle is 40 from the 200 entry and 110 from the 50 one, so the large sprite
			// wins.
			handle.rectTransform.sizeDelta = new Vector2(20, 160);
			bar.size = 0.8f;
			Engine.Step();
			Assert.Same(large, handle.sprite);
			// A 60 handle is 10 from 50 and 140 from 200, so the small sprite wins.
			handle.rectTransform.sizeDelta = new Vector2(20, 60);
			bar.size = 0.3f;
			Engine.Step();
			Assert.Same(small, handle.sprite);
		}

		[Fact]
		public void PolygonMaskLetsUiClicksThroughOnlyInsideItsCollider()
		{
			var go = new GameObject("Mask", typeof(RectTransform));
			go.transform.position = new Vector3(100, 100, 0);
			Collider2DRaycastBlocker mask;
			using (Engine.Loading())
				mask = go.AddComponent<Collider2DRaycastBlocker>();
			// The blocker brings its own PolygonCollider2D, which the test reads back and shapes
			// as a triangle.
			go.GetComponent<PolygonCollider2D>().points = new[] { Vector2.zero, new Vector2(50, 0), new Vector2(0, 50) };

			// Placed at (100, 100), the triangle holds (110, 110), since 10 + 10 ≤ 50, but not
			// (140, 140), since 40 + 40 > 50.
			Assert.Equal((true, false), (mask.IsRaycastLocationValid(new Vector2(110, 110), null), mask.IsRaycastLocationValid(new Vector2(140, 140), null)));

			// An offset collider lets clicks through where its shape is drawn.
			go.GetComponent<PolygonCollider2D>().offset = new Vector2(100, 0);
			// Shifted 100 along x, the triangle holds (210, 110) and no longer holds (110, 110).
			Assert.Equal((true, false), (mask.IsRaycastLocationValid(new Vector2(210, 110), null), mask.IsRaycastLocationValid(new Vector2(110, 110), null)));
		}
	}
}
