// Stand-in for UI Toolkit's fields (UnityEngine.UIElements; UnityEngine is not available here): a label
// element beside the input, laid out in a row, and the value held. A text field holds its input container,
// scroll view and text element as Unity builds them; a popup holds its choices and formats its text.
using System;
using System.Collections.Generic;

namespace UnityEngine.UIElements
{
	public class Label : VisualElement
	{
		public string text { get; set; }
		public Label(string pText = null) { text = pText; }
	}

	public abstract class BaseField<T> : VisualElement
	{
		public Label labelElement { get; }
		public virtual T value { get; set; }
		protected override FlexDirection DefaultFlexDirection => FlexDirection.Row;

		protected BaseField(string pLabel)
		{
			labelElement = new Label(pLabel);
			Add(labelElement);
		}
	}

	public class TextField : BaseField<string>
	{
		public bool multiline { get; set; }

		public TextField(string pLabel) : base(pLabel)
		{
			var lInput = new VisualElement();
			var lScrollView = new VisualElement();
			lScrollView.Add(new VisualElement());
			lInput.Add(lScrollView);
			Add(lInput);
		}
	}

	public class PopupField<T> : BaseField<T>
	{
		private readonly Func<T, string> _formatSelectedValueCallback;

		public List<T> choices { get; set; } = new List<T>();
		public int index { get => choices.IndexOf(value); set => this.value = choices[value]; }
		public string text => _formatSelectedValueCallback != null ? _formatSelectedValueCallback(value) : value?.ToString();

		public PopupField(string pLabel = null) : base(pLabel) { }

		public PopupField(string pLabel, List<T> pChoices, T pDefaultValue, Func<T, string> pFormatSelectedValueCallback = null, Func<T, string> pFormatListItemCallback = null) : base(pLabel)
		{
			choices = pChoices;
			value = pDefaultValue;
			_formatSelectedValueCallback = pFormatSelectedValueCallback;
		}

		public PopupField(string pLabel, List<T> pChoices, int pDefaultIndex, Func<T, string> pFormatSelectedValueCallback = null, Func<T, string> pFormatListItemCallback = null)
			: this(pLabel, pChoices, pChoices[pDefaultIndex], pFormatSelectedValueCallback, pFormatListItemCallback) { }
	}
}
