// Stand-in for the ink runtime's InkList and InkListItem (inkle's Ink.Runtime): the list lives in the
// inkjs story (see InkJs.cs); this C# side mirrors its items in value order.
using System.Collections.Generic;
using System.Linq;
using Jint;
using Jint.Native;

namespace Ink.Runtime
{
	public class InkList : Dictionary<InkListItem, int>
	{
		internal readonly JsValue Js;
		readonly Story _story;

		public InkList(string singleOriginListName, Story originStory)
			: this(originStory, originStory.Js.New("InkList", singleOriginListName, originStory.Obj)) { }

		internal InkList(Story pStory, JsValue pJs)
		{
			_story = pStory;
			Js = pJs;
			Mirror();
		}

		/// <summary>Adds the item of that name from the list's origin (throws if the origin has none).</summary>
		public void AddItem(string itemName)
		{
			_story.Js.Call(Js, "AddItem", itemName);
			Mirror();
		}

		/// <summary>The item with the lowest value (default when empty).</summary>
		public KeyValuePair<InkListItem, int> minItem => this.FirstOrDefault();

		public override string ToString() => string.Join(", ", Keys.Select(k => k.itemName));

		void Mirror()
		{
			Clear();
			foreach (var lPair in Js.Get("orderedItems").AsArray())
				Add(new InkListItem(lPair.Get("Key").Get("originName").ToString(), lPair.Get("Key").Get("itemName").ToString()), (int)lPair.Get("Value").AsNumber());
		}
	}

	public struct InkListItem
	{
		public readonly string originName;
		public readonly string itemName;
		public InkListItem(string originName, string itemName) { this.originName = originName; this.itemName = itemName; }
	}
}
