// Stand-in for Unity's UI Toolkit element tree (UnityEngine.UIElements; UnityEngine is not available here):
// children, inline style values held, the resolved style read from them and the layout, and callbacks
// raised by events. Nothing is laid out or drawn: the host sets an element's layout rect.
using System;
using System.Collections.Generic;

namespace UnityEngine.UIElements
{
	public enum Align { Auto, FlexStart, Center, FlexEnd, Stretch }
	public enum FlexDirection { Column, ColumnReverse, Row, RowReverse }
	public enum WhiteSpace { Normal, NoWrap }

	public interface IEventHandler { }

	public class VisualElement : IEventHandler
	{
		private readonly List<VisualElement> _children = new List<VisualElement>();
		private readonly List<Delegate> _callbacks = new List<Delegate>();
		private Rect _layout;

		/// <summary>The inline style; values left unset resolve to the element's defaults.</summary>
		public IStyle style { get; } = new InlineStyle();
		public IResolvedStyle resolvedStyle => new ResolvedStyle(this);
		public Rect layout => _layout;
		/// <summary>Flex direction used when the inline style sets none (Unity's default is a column).</summary>
		protected virtual FlexDirection DefaultFlexDirection => FlexDirection.Column;

		public string name { get; set; }
		public ISet<string> classList { get; } = new HashSet<string>();
		public IReadOnlyList<VisualElement> Children() => _children;

		public void Add(VisualElement pChild) => _children.Add(pChild);
		public void AddToClassList(string pClassName) => classList.Add(pClassName);

		/// <summary>The first element of the type (this one or a descendant, depth first) with the name, or any name when null.</summary>
		public T Q<T>(string pName = null) where T : VisualElement
		{
			if (this is T lSelf && (pName == null || name == pName)) return lSelf;
			foreach (VisualElement lChild in _children)
				if (lChild.Q<T>(pName) is T lFound) return lFound;
			return null;
		}
		public VisualElement ElementAt(int pIndex) => _children[pIndex];

		public void RegisterCallback<TEventType>(EventCallback<TEventType> pCallback) where TEventType : EventBase<TEventType>, new()
			=> _callbacks.Add(pCallback);

		public void SendEvent(EventBase pEvent)
		{
			pEvent.target = this;
			foreach (Delegate lCallback in _callbacks.ToArray())
			{
				if (lCallback.Method.GetParameters()[0].ParameterType.IsInstanceOfType(pEvent)) lCallback.DynamicInvoke(pEvent);
			}
		}

		/// <summary>Stand-in only: the host lays the element out; a new rect raises GeometryChangedEvent, as Unity's layout pass does.</summary>
		public void SetLayout(Rect pRect)
		{
			if (pRect == _layout) return;
			_layout = pRect;
			SendEvent(GeometryChangedEvent.GetPooled());
		}

		private class ResolvedStyle : IResolvedStyle
		{
			private readonly VisualElement _element;
			public ResolvedStyle(VisualElement pElement) { _element = pElement; }
			public FlexDirection flexDirection => _element.style.flexDirection.keyword == StyleKeyword.Undefined ? _element.style.flexDirection.value : _element.DefaultFlexDirection;
			public float height => _element._layout.height;
		}

		private class InlineStyle : IStyle
		{
			public StyleEnum<Align> alignItems { get; set; } = StyleKeyword.Null;
			public StyleEnum<Align> alignSelf { get; set; } = StyleKeyword.Null;
			public StyleLength minWidth { get; set; } = StyleKeyword.Null;
			public StyleFloat flexShrink { get; set; } = StyleKeyword.Null;
			public StyleEnum<WhiteSpace> whiteSpace { get; set; } = StyleKeyword.Null;
			public StyleEnum<FlexDirection> flexDirection { get; set; } = StyleKeyword.Null;
		}
	}

	public interface IStyle
	{
		StyleEnum<Align> alignItems { get; set; }
		StyleEnum<Align> alignSelf { get; set; }
		StyleLength minWidth { get; set; }
		StyleFloat flexShrink { get; set; }
		StyleEnum<WhiteSpace> whiteSpace { get; set; }
		StyleEnum<FlexDirection> flexDirection { get; set; }
	}

	public interface IResolvedStyle
	{
		FlexDirection flexDirection { get; }
		float height { get; }
	}
}
