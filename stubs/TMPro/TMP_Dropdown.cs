// Stand-in for TextMesh Pro's dropdown and input field (TMPro is not available here): options, value,
// caption and text held as values, with their change events; an open dropdown lists its options as toggles to choose from.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
	public class TMP_Dropdown : Selectable, IPointerClickHandler, ISubmitHandler, ICancelHandler
	{
		public class OptionData
		{
			public string text { get; set; }
			public Sprite image { get; set; }
			public OptionData() { }
			public OptionData(string text) { this.text = text; }
			public OptionData(Sprite image) { this.image = image; }
			public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
		}

		[Serializable] public class DropdownEvent : UnityEvent<int> { }
		private int _value;

		public List<OptionData> options { get; set; } = new List<OptionData>();
		public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

		public int value { get => _value; set => Set(value, true); }
		public void SetValueWithoutNotify(int input) => Set(input, false);

		private void Set(int input, bool notify)
		{
			// With no options the value becomes 0 here, where TMP leaves it unchanged.
			int v = options.Count == 0 ? 0 : Mathf.Clamp(input, 0, options.Count - 1);
			if (v == _value) return;
			_value = v;
			if (notify) onValueChanged.Invoke(v);
		}

		public void AddOptions(List<OptionData> newOptions) => options.AddRange(newOptions);
		public void AddOptions(List<string> newOptions) { foreach (string s in newOptions) options.Add(new OptionData(s)); }
		public void AddOptions(List<Sprite> newOptions) { foreach (Sprite s in newOptions) options.Add(new OptionData(s)); }

		private GameObject _list;

		/// <summary>Opens the list as Unity does: under "Dropdown List", an "Item i: text" toggle for each option, one under the
		/// other, the current one selected; choosing one sets the value, closes the list and selects the dropdown again.</summary>
		public void Show()
		{
			if (!IsActive() || !IsInteractable() || _list != null) return;
			_list = new GameObject("Dropdown List", typeof(RectTransform));
			_list.transform.SetParent(transform, false);
			for (int i = 0; i < options.Count; i++)
			{
				// Each item is a bare Toggle 20 units below the last, with no label; TMP clones
				// the dropdown's template instead.
				Toggle item = new GameObject("Item " + i + ": " + options[i].text, typeof(RectTransform)).AddComponent<Toggle>();
				item.transform.SetParent(_list.transform, false);
				item.transform.localPosition = new Vector3(0f, -20f * (i + 1), 0f);
				item.isOn = i == _value;
				int index = i;
				item.onValueChanged.AddListener(_ => { value = index; Hide(); Select(); });
				if (i == _value) item.Select();
			}
		}

		public void Hide()
		{
			// Destroyed at once here; TMP fades the list out and destroys it after a delay.
			if (_list != null) Destroy(_list);
			_list = null;
		}
		public virtual void OnPointerClick(PointerEventData eventData) => Show();
		public virtual void OnSubmit(BaseEventData eventData) => Show();
		public virtual void OnCancel(BaseEventData eventData) => Hide();
		protected override void OnDisable() { base.OnDisable(); Hide(); }
	}

	public class TMP_InputField : Selectable, ISubmitHandler
	{
		public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }
		[Serializable] public class SelectionEvent : UnityEvent<string> { }
		[Serializable] public class TextSelectionEvent : UnityEvent<string, int, int> { }
		private string _text = "";

		public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
		public SelectionEvent onSelect { get; set; } = new SelectionEvent();
		public TMP_Text textComponent { get; set; }
		public Graphic placeholder { get; set; }
		public ContentType contentType { get; set; }
		public bool isFocused { get; private set; }

		public string text { get => _text; set => Set(value, true); }

		private void Set(string input, bool notify)
		{
			string v = input ?? "";
			if (v == _text) return;
			_text = v;
			if (textComponent != null) textComponent.text = v;
			if (notify) onValueChanged.Invoke(v);
		}

		/// <summary>
		/// Only clears isFocused; TMP's version also ends the edit and raises onEndEdit.
		/// </summary>
		public void DeactivateInputField(bool clearSelection = false) => isFocused = false;
		public override void OnSelect(BaseEventData eventData) { base.OnSelect(eventData); isFocused = true; onSelect.Invoke(_text); }
		public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); }
		public virtual void OnSubmit(BaseEventData eventData)
		{
			if (!IsActive() || !IsInteractable()) return;
			DeactivateInputField();
		}
	}
}
