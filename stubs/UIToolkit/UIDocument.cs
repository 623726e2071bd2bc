// Stand-in for UI Toolkit's UIDocument and Button (UnityEngine.UIElements; UnityEngine is not available here): the
// document holds the root of its element tree (the host builds it in code, as the UXML would); a button holds its
// text and raises clickable.clicked when the host clicks it. Nothing is laid out or drawn.
using System;

namespace UnityEngine.UIElements
{
	public class UIDocument : MonoBehaviour
	{
		public VisualElement rootVisualElement { get; } = new VisualElement();
	}

	public class Clickable
	{
		public event Action clicked;
		/// <summary>Stand-in only: a click on the element, delivered by the host.</summary>
		public void Click() => clicked?.Invoke();
	}

	public class Button : VisualElement
	{
		public string text { get; set; }
		public Clickable clickable { get; } = new Clickable();
	}
}
