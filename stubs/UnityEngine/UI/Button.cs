// Stand-in for Unity UI's Button, Toggle, Slider and Scrollbar (UnityEngine is not available here):
// values held and clamped, events raised on click, submit or change when interactable.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Button : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

		private void Press()
		{
			if (!IsActive() || !IsInteractable()) return;
			onClick.Invoke();
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left) Press();
		}

		public virtual void OnSubmit(BaseEventData eventData) => Press();
	}

	public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		private bool _isOn;
		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
		public Graphic graphic { get; set; }
		public bool isOn { get => _isOn; set => Set(value, true); }

		private void Set(bool value, bool notify)
		{
			if (_isOn == value) return;
			_isOn = value;
			// The graphic is shown or hidden by enabling it, whereas Unity's Toggle fades the
			// graphic's alpha.
			if (graphic != null) graphic.enabled = value;
			if (notify) onValueChanged.Invoke(value);
		}

		public virtual void OnPointerClick(PointerEventData eventData) { if (IsActive() && IsInteractable()) isOn = !isOn; }
		public virtual void OnSubmit(BaseEventData eventData) { if (IsActive() && IsInteractable()) isOn = !isOn; }
	}

	public class Slider : Selectable
	{
		public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		private float _value;

		public SliderEvent onValueChanged { get; set; } = new SliderEvent();
		public float minValue { get; set; }
		public float maxValue { get; set; } = 1f;
		public Direction direction { get; set; }
		public virtual float value { get => _value; set => Set(value, true); }
		public virtual void SetValueWithoutNotify(float input) => Set(input, false);

		protected virtual void Set(float input, bool sendCallback)
		{
			float v = Mathf.Clamp(input, minValue, maxValue);
			if (_value == v) return;
			_value = v;
			if (sendCallback) onValueChanged.Invoke(v);
		}

		/// <summary>
		/// Only Left and Right step the value, by a tenth of the range, whatever the direction, and
		/// no active or interactable check comes first, unlike Unity, which skips moves when not
		/// active and interactable and uses Up and Down for vertical sliders.
		/// </summary>
		public override void OnMove(AxisEventData eventData)
		{
			float step = (maxValue - minValue) * 0.1f;
			if (eventData.moveDir == MoveDirection.Left) value -= step;
			else if (eventData.moveDir == MoveDirection.Right) value += step;
			else base.OnMove(eventData);
		}
	}

	public class Scrollbar : Selectable
	{
		[Serializable] public class ScrollEvent : UnityEvent<float> { }
		public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
		private float _value;
		public Direction direction { get; set; }
		public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();
		public float size { get; set; } = 0.2f;
		public float value
		{
			get => _value;
			set
			{
				float v = Mathf.Clamp01(value);
				if (_value == v) return;
				_value = v;
				onValueChanged.Invoke(v);
			}
		}
		public void SetValueWithoutNotify(float input) => _value = Mathf.Clamp01(input);
	}
}
