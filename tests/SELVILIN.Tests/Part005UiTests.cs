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
using UnityEngine.UI;
using Xunit;

namespace SELVILIN.Tests
{
	public class Part005UiTests : EngineTest
	{
		private enum Act { Jump }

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
			Assert.Equal(new[] { true, false }, changes);
		}

		[Fact]
		public void LengthFieldsCheckBothBoundsAndDisablingResetsTheColour()
		{
			var (password, pwInput, _) = Field<PasswordInputFieldValidator>(new UnityEventBool());
			var (text, textInput, icon) = Field<TextInputFieldValidator>(new UnityEventBool());

			Assert.Equal(new[] { "PasswordTooShort", "PasswordTooLong", "valid" },
				new[] { Check(password, pwInput, ""), Check(password, pwInput, new string('x', 51)), Check(password, pwInput, "x") });
			Assert.Equal(new[] { "valid", "TextTooShort", "TextTooLong" },
				new[] { Check(text, textInput, new string('x', 50)), Check(text, textInput, ""), Check(text, textInput, new string('x', 51)) });

			text.OnSelect();
			Assert.Equal(Color.yellow, icon.color);
			text.gameObject.SetActive(false);
			Assert.Equal(Color.white, icon.color);
		}

		[Fact]
		public void ColorSelectorForwardsThePickedColour()
		{
			Type type = typeof(InputFieldValidator).Assembly.GetType("SELVILIN.UI.ColorSelector");
			var onSelect = new UnityEventColor();
			Component selector = new GameObject().AddComponent(type).Set("_OnSelectColor", onSelect);
			onSelect.AddListener(c => type.GetMethod("DebugColor").Invoke(selector, new object[] { c }));

			type.GetMethod("SelectColor").Invoke(selector, new object[] { Color.green });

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
			Engine.Step();

			Assert.Equal(new Vector2(240, 60), image.rectTransform.rect.size);
			bar.Value = 50;
			Assert.Equal((0.25f, false), (fill.fillAmount, bar.IsFilled));
			bar.Value = 200;
			Assert.True(bar.IsFilled);
		}

		[Fact]
		public void SolarModelPlacesTheSunAndItsRadiance()
		{
			var sun = new SolarModel().Set("_model", SolarModel.ModelType.Advanced).Set("_latitude", 45f).Set("_uTC", (byte)1);

			sun.Init(new DateTime(2026, 3, 21, 13, 0, 0));
			Assert.Equal(0f, sun.HourAngle);
			Assert.InRange(sun.Elevation, 44.5f, 44.7f);
			Assert.True(sun.TotalRadiance > 0);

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

			printer.PrintPercentValue(0.456f);
			Assert.Equal("46", text.text);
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

			control.SetSprite(null, "Space");
			pad.UpdateControlSprite(control, "buttonSouth");

			Assert.Equal((south, false), (image.sprite, label.gameObject.activeSelf));
			Assert.Null(ScriptableObject.CreateInstance<MobileSprites>().GetControlSprite("DoubleTap"));
		}

		[Fact]
		public void ConfirmWindowShowsItsTextsAndGivesTheClickedChoice()
		{
			TextMeshProUGUI title, message;
			ConfirmWindow window;
			using (Engine.Loading())
				window = Scene.Add<ConfirmWindow>().Set("_titleTxt", title = Scene.Add<TextMeshProUGUI>()).Set("_msgTxt", message = Scene.Add<TextMeshProUGUI>());
			window.gameObject.SetActive(false);

			Task<int> choice = window.DisplayConfirm("Level up", "Spend your points?");
			Engine.Step(3);
			Assert.Equal((true, false, "Level up", "Spend your points?"), (window.gameObject.activeSelf, choice.IsCompleted, title.text, message.text));
			window.OnBtnClick(1);
			Assert.True(Engine.RunUntil(() => choice.IsCompleted, 3));
			Assert.Equal((1, false), (choice.Result, window.gameObject.activeSelf));
		}

		[Fact]
		public void DoorOpensAndClosesInTurnThroughItsAnimator()
		{
			var go = new GameObject("Door");
			Animator animator = go.AddComponent<Animator>();
			animator.AddState("Closed").AddState("Open", 0.5f).AddState("HalfOpen", 0.5f).AddState("Close", 0.5f)
				.AddTransition(null, "Open", "IsOpen", true).AddTransition(null, "HalfOpen", "IsHalfOpen", true)
				.AddTransition("Open", "Close", "IsOpen", false).AddTransition("HalfOpen", "Close", "IsHalfOpen", false).AddTransition("Close", "Closed");
			Door door;
			using (Engine.Loading())
				door = go.AddComponent<Door>().Set("_animator", animator);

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
			Engine.Step(45);
			Assert.False(window.gameObject.activeSelf);
			Engine.Step(10);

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
			window.Cancel(false);
			Engine.Step(60);
			Assert.False(window.gameObject.activeSelf);

			window.Open("melee", "Melee", null, target, true);
			Assert.Equal((true, false), (window.gameObject.activeSelf, icon.enabled));
		}

		[Fact]
		public void PolygonMaskLetsUiClicksThroughOnlyInsideItsCollider()
		{
			var go = new GameObject("Mask", typeof(RectTransform));
			go.transform.position = new Vector3(100, 100, 0);
			Collider2DRaycastBlocker mask;
			using (Engine.Loading())
				mask = go.AddComponent<Collider2DRaycastBlocker>();
			go.GetComponent<PolygonCollider2D>().points = new[] { Vector2.zero, new Vector2(50, 0), new Vector2(0, 50) };

			Assert.Equal((true, false), (mask.IsRaycastLocationValid(new Vector2(110, 110), null), mask.IsRaycastLocationValid(new Vector2(140, 140), null)));
		}
	}
}
