using System.Collections.Generic;
using System.Linq;
using SELVILIN.OWH;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using Rope = EquipmentItem<BagData, BagData.BagType>;

namespace SELVILIN.Tests
{
	public class Part010InventoryTests : EngineTest
	{
		/// <summary>An emptied stack logs its localized name, so the items' localization is loaded as in the game.</summary>
		public Part010InventoryTests() => Scene.Localization();

		private static BagData Data(uint pId, int pStack, byte pX = 1, byte pY = 1, float pWeight = 0)
		{
			var data = ScriptableObject.CreateInstance<BagData>().Set("_id", pId).Set("_stackNumber", pStack).Set("_slotSizeX", pX).Set("_slotSizeY", pY).Set("_weight", pWeight);
			return data.Set("_prefab", Scene.Add<Rope>().Set("_data", data).gameObject);
		}

		/// <summary>A bag of X by Y slots weighing 2, its character-style inventory shown by pUI when given, started.</summary>
		private static Inventory Bag(byte pX, byte pY, InventoryUI pUI = null)
		{
			var inventory = new OWHInventory().Set("_itemsParent", new GameObject("Carried")).Set("_displayer", pUI);
			var data = Data(1, 1, pWeight: 2).Set("_xSlotCapacity", pX).Set("_ySlotCapacity", pY);
			var bag = Scene.Add<BagItem>().Set("_data", data).Set("_inventory", inventory);
			Engine.Step();
			return bag.Inventory;
		}

		/// <summary>An inventory screen with 10-unit cells, as the inventory canvas holds it.</summary>
		private static InventoryUI Screen()
		{
			var slot = new GameObject("Slot", typeof(RectTransform)).AddComponent<InventorySlotUI>();
			var item = new GameObject("ItemUI", typeof(RectTransform)).AddComponent<InventoryItemUI>();
			var image = new GameObject("Image", typeof(RectTransform)).AddComponent<Image>();
			var text = Scene.Add<TextMeshProUGUI>();
			image.transform.SetParent(item.transform);
			text.transform.SetParent(item.transform);
			item.Set("_imgTransform", image.transform).Set("_text", text);
			var ui = new GameObject("Inventory", typeof(RectTransform)).AddComponent<InventoryUI>();
			return ui.Set("_slotPrefab", slot).Set("_itemPrefab", item).Set("_slotsParent", ui.transform).Set("_itemsParent", ui.transform).Set("_slotSize", new Vector2(10, 10));
		}

		private static Rope Item(BagData pData, int pQuantity) => Scene.Add<Rope>().Set("_data", pData).Set("_quantity", pQuantity);

		[Fact]
		public void SlotIsTakenAndFreedAgain()
		{
			var slot = new InventorySlot(2, 3);
			slot.AddItem();
			Assert.False(slot.IsEmpty);
			slot.RemoveItem();
			slot.RemoveItem();
			Assert.Equal((true, 2, 3), (slot.IsEmpty, slot.XPosition, slot.YPosition));
		}

		[Fact]
		public void ItemDataIsNamedFromTheItemTableAndNotifies()
		{
			var data = Data(7, 10);

			Assert.Equal(("Item_7", "3 ropes", "Long enough to climb."), (data.KeyName, data.LocalizedName(3), data.LocalizedDescription));
			Assert.Equal("You got a rope.", ((INotification)Item(data, 1).AddedNotification(1)).LocalizedNotification);
		}

		[Fact]
		public void StackTakesWhatFitsAndLeavesTheRestInTheSource()
		{
			var data = Data(7, 10);
			var stack = Item(data, 2);
			var ground = Item(data, 12);

			Assert.Equal(3, stack.Add(ground, 3));
			Assert.Equal((5, 9), (stack.Quantity, ground.Quantity));
			Assert.Equal(5, stack.Add(ground, 9));
			Assert.Equal((10, 4, 0), (stack.Quantity, ground.Quantity, stack.Add(ground, 4)));
		}

		[Fact]
		public void ItemsAreTheSameByIdAndCopyTheirStateOntoAPrefab()
		{
			var data = Data(7, 10);
			data.Set("_prefab", Item(data, 1).gameObject);
			var stack = Item(data, 6);

			Assert.Equal((true, false), (stack.Equals(Item(Data(7, 1), 1)), stack.Equals(Item(Data(8, 10), 6))));
			Assert.Equal(ItemActions.Inspect | ItemActions.Move | ItemActions.Drop | ItemActions.Split | ItemActions.Give | ItemActions.Equip, stack.Actions);
			var copy = stack.GameObjectCopy.GetComponent<BaseItem>();
			Assert.Equal((6, 7u), (copy.Quantity, copy.ID));
		}
			[Fact]
		public void InventoryFillsItsStacksFirstThenPlacesNewOnesUntilTheGridIsFull()
		{
			var inventory = Bag(2, 2);
			var rope = Data(7, 5, pWeight: 0.5f);
			var ground = Item(rope, 7);

			Assert.Equal(7, inventory.AddItem(ground));
			Assert.Equal(2, inventory.AddItem(Item(rope, 2)));
			Assert.Equal(1, inventory.AddItem(Item(Data(8, 1, 2, 1), 1)));
			Assert.Equal(0, inventory.AddItem(Item(Data(9, 1, 2, 1), 1)));
			Assert.Equal(new[] { 0, 5, 4, 1 }, inventory.Items.Select(i => i.Item.Quantity).Prepend(ground.Quantity));
			Assert.Equal((9, 1, 6.5f), (inventory.ItemCountByID[7], inventory.ItemCountByID[8], inventory.Weight));
			Assert.Equal(new[] { "Carried" }, inventory.Items.Select(i => i.Item.transform.parent.name).Distinct());
		}

		[Fact]
		public void AddingPartOfAStackPlacesOnlyThatPart()
		{
			var inventory = Bag(2, 2);
			var ground = Item(Data(7, 5), 6);

			Assert.Equal(3, inventory.AddItem(ground, 3));
			Assert.Equal((3, 3, 1), (ground.Quantity, inventory.Items.Single().Item.Quantity, inventory.Slots.Cast<InventorySlot>().Count(s => !s.IsEmpty)));
		}

		[Fact]
		public void AFreeAreaNeedsEveryInnerCellFreeAndATurnedItemFitsWhereTheUprightOneDoesNot()
		{
			var inventory = Bag(3, 3);
			inventory.AddItem(Item(Data(7, 1), 1));
			inventory.Items[0].ChangeOccupySlots(new[] { inventory.Slots[1, 1] });

			Assert.Equal(0, inventory.AddItem(Item(Data(8, 1, 2, 2), 1)));
			var column = Bag(1, 2);
			Assert.Equal(1, column.AddItem(Item(Data(8, 1, 2, 1), 1)));
			Assert.True(column.Items[0].IsRotate);
			Assert.Equal(new[] { new Vector2(0, 0), new Vector2(0, 1) }, column.Items[0].GetOccupiedSlotPositions());
		}

		[Fact]
		public void RemovingUnitsOrAWholeEntryFreesItsSlotsAndItsWeight()
		{
			var inventory = Bag(2, 1);
			var removed = new List<BaseItem>();
			inventory.OnItemUnitRemoved += removed.Add;
			inventory.AddItem(Item(Data(7, 5, pWeight: 0.5f), 4));
			var entry = inventory.Items[0];

			Assert.False(inventory.RemoveXUnitsOfItem(entry, 1));
			Assert.Equal((3, 3.5f), (entry.Item.Quantity, inventory.Weight));
			Assert.True(inventory.RemoveXUnitsOfItem(entry, 5));
			Assert.Equal((2f, false, true, 2), (inventory.Weight, inventory.HaveItem(7), inventory.Slots[0, 0].IsEmpty, removed.Count));
			Assert.False(inventory.RemoveItem(Item(Data(7, 5), 1)));
		}

		[Fact]
		public void ScreenShowsEachItemOverItsCellsAndNavigatesFromCellToItem()
		{
			var ui = Screen();
			var inventory = Bag(3, 2, ui);
			inventory.AddItem(Item(Data(8, 1, 2, 1), 1));
			inventory.AddItem(Item(Data(7, 5), 3));
			var itemUIs = ui.GetComponentsInChildren<InventoryItemUI>();

			Assert.Equal((new Vector2(20, 0), "3"), (itemUIs[1].RectTr.anchoredPosition, itemUIs[1].GetComponentInChildren<TMP_Text>().text));
			Assert.Equal((itemUIs[1], itemUIs[0]), (itemUIs[0].navigation.selectOnRight, ui.GetSlotUI(1, 1).navigation.selectOnUp));
			Assert.Equal((itemUIs[0], (InventorySlot)null), (ui.First, ui.GetSlot(3, 0)));
			ui.RemoveItem(inventory.Items[0]);
			Assert.Single(ui.GetComponentsInChildren<InventoryItemUI>());
		}

		[Fact]
		public void CellsTurnPointerPressesIntoTheScreensEvents()
		{
			var ui = Screen();
			var inventory = Bag(2, 1, ui);
			inventory.AddItem(Item(Data(7, 5), 3));
			var events = new List<string>();
			ui.OnLeftClick += g => events.Add("left " + g.name);
			ui.OnMiddleClick += g => events.Add("middle");
			ui.OnSubmit += s => events.Add("submit " + s.GetType().Name);
			var item = ui.GetComponentInChildren<InventoryItemUI>().gameObject;
			foreach (var button in new[] { PointerEventData.InputButton.Left, PointerEventData.InputButton.Middle, PointerEventData.InputButton.Right })
				ExecuteEvents.Execute(item, new PointerEventData(EventSystem.current) { button = button }, ExecuteEvents.pointerDownHandler);
			UIInput.Click(ui.GetSlotUI(1, 0).gameObject);

			Assert.Equal(new[] { "left " + item.name, "middle", "submit InventoryItemUI", "submit InventorySlotUI" }, events);
		}

		[Fact]
		public void ABagGivesItsInventoryItsGridAndItsOwnWeight()
		{
			var inventory = Bag(4, 3);

			Assert.Equal((4, 3, 2f), (inventory.Slots.GetLength(0), inventory.Slots.GetLength(1), inventory.Weight));
		}
}
}
