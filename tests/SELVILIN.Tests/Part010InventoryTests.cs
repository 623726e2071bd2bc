/*
 * Exercises items and the grid inventory: naming, stacking, placement and removal, the inventory
 * screen with its navigation and pointer events, and the player's keyboard-driven inventory
 * canvas. Data makes a BagData whose prefab is an item pointing back at the same data. Bag starts
 * a BagItem whose data sets the grid size and adds its own weight of 2. Screen assembles an
 * InventoryUI with 10-unit cells, and PlayerScreen.Build wires input, cursor, event system and two
 * such screens under one canvas.
 */
using System.Collections.Generic;
using System.Linq;
using SELVILIN.OWH;
using TMPro;
using SELVILIN.UserInputs;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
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

		internal static BagData Data(uint pId, int pStack, byte pX = 1, byte pY = 1, float pWeight = 0)
		{
			var data = ScriptableObject.CreateInstance<BagData>().Set("_id", pId).Set("_stackNumber", pStack).Set("_slotSizeX", pX).Set("_slotSizeY", pY).Set("_weight", pWeight);
			// The prefab's item refers to this same data, so copies made from the prefab carry the
			// same ID.
			return data.Set("_prefab", Scene.Add<Rope>().Set("_data", data).gameObject);
		}

		/// <summary>A bag of X by Y slots weighing 2, its character-style inventory shown by pUI when given, started.</summary>
		private static Inventory Bag(byte pX, byte pY, InventoryUI pUI = null)
		{
			var inventory = new OWHInventory().Set("_itemsParent", new GameObject("Carried")).Set("_displayer", pUI);
			var data = Data(1, 1, pWeight: 2).Set("_xSlotCapacity", pX).Set("_ySlotCapacity", pY);
			var bag = Scene.Add<BagItem>().Set("_data", data).Set("_inventory", inventory);
			// One engine step runs the bag's start-up before its inventory is read.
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
			// The item template needs its image and text children set, and the text shows the
			// stack quantity.
			item.Set("_imgTransform", image.transform).Set("_text", text);
			var ui = new GameObject("Inventory", typeof(RectTransform)).AddComponent<InventoryUI>();
			return ui.Set("_slotPrefab", slot).Set("_itemPrefab", item).Set("_slotsParent", ui.transform).Set("_itemsParent", ui.transform).Set("_slotSize", new Vector2(10, 10));
		}

		internal static Rope Item(BagData pData, int pQuantity) => Scene.Add<Rope>().Set("_data", pData).Set("_quantity", pQuantity);

		[Fact]
		public void ItemDataIsNamedFromTheItemTableAndNotifies()
		{
			var data = Data(7, 10);

			// Id 7 gives the key "Item_7". The rest comes from the localization loaded in the
			// constructor.
			Assert.Equal(("Item_7", "3 ropes", "Long enough to climb."), (data.KeyName, data.LocalizedName(3), data.LocalizedDescription));
			Assert.Equal("You got a rope.", ((INotification)Item(data, 1).AddedNotification(1)).LocalizedNotification);
		}

		[Fact]
		public void StackTakesWhatFitsAndLeavesTheRestInTheSource()
		{
			var data = Data(7, 10);
			var stack = Item(data, 2);
			var ground = Item(data, 12);

			// A stack of 2 with a limit of 10 takes all 3 requested (5 left, 9 on the ground).
			// Asking for 9 then takes only the 5 that fit, and a full stack takes 0.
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

			// Equals compares IDs only: same ID with different stack data matches, while another
			// ID with the same quantity does not.
			Assert.Equal((true, false), (stack.Equals(Item(Data(7, 1), 1)), stack.Equals(Item(Data(8, 10), 6))));
			Assert.Equal(ItemActions.Inspect | ItemActions.Move | ItemActions.Drop | ItemActions.Split | ItemActions.Give | ItemActions.Equip, stack.Actions);
			// The prefab copy receives the stack's state: quantity 6 and ID 7.
			var copy = stack.GameObjectCopy.GetComponent<BaseItem>();
			Assert.Equal((6, 7u), (copy.Quantity, copy.ID));
		}
			[Fact]
		public void InventoryFillsItsStacksFirstThenPlacesNewOnesUntilTheGridIsFull()
		{
			var inventory = Bag(2, 2);
			var rope = Data(7, 5, pWeight: 0.5f);
			var ground = Item(rope, 7);

			// Seven ropes with a stack of 5 fill one stack of 5 and start one of 2, taking two
			// cells. Two more top up the 2 to 4 without a new cell. The 2x1 item then fills the
			// last two cells, and the next one finds none.
			Assert.Equal(7, inventory.AddItem(ground));
			Assert.Equal(2, inventory.AddItem(Item(rope, 2)));
			Assert.Equal(1, inventory.AddItem(Item(Data(8, 1, 2, 1), 1)));
			Assert.Equal(0, inventory.AddItem(Item(Data(9, 1, 2, 1), 1)));
			Assert.Equal(new[] { 0, 5, 4, 1 }, inventory.Items.Select(i => i.Item.Quantity).Prepend(ground.Quantity));
			// Count for id 7 is 5+4=9. Weight is the bag's 2 plus 9×0.5, giving 6.5, since the 2x1
			// data weighs 0.
			Assert.Equal((9, 1, 6.5f), (inventory.ItemCountByID[7], inventory.ItemCountByID[8], inventory.Weight));
			Assert.Equal(new[] { "Carried" }, inventory.Items.Select(i => i.Item.transform.parent.name).Distinct());
			// A null item adds nothing and logs "Item is null".
			Assert.Equal(0, inventory.AddItem(null));
			Assert.Contains((LogType.Error, "Item is null"), Logs);
		}

		[Fact]
		public void AddingPartOfAStackPlacesOnlyThatPart()
		{
			var inventory = Bag(2, 2);
			var ground = Item(Data(7, 5), 6);

			// Only the requested 3 of the 6 move, so one cell is used and 3 stay on the ground.
			Assert.Equal(3, inventory.AddItem(ground, 3));
			Assert.Equal((3, 3, 1), (ground.Quantity, inventory.Items.Single().Item.Quantity, inventory.Slots.Cast<InventorySlot>().Count(s => !s.IsEmpty)));
		}

		[Fact]
		public void AFreeAreaNeedsEveryInnerCellFreeAndATurnedItemFitsWhereTheUprightOneDoesNot()
		{
			var inventory = Bag(3, 3);
			inventory.AddItem(Item(Data(7, 1), 1));
			// The item is moved to the centre cell, and every 2x2 area of a 3x3 grid contains that
			// cell.
			inventory.Items[0].ChangeOccupySlots(new[] { inventory.Slots[1, 1] });

			Assert.Equal(0, inventory.AddItem(Item(Data(8, 1, 2, 2), 1)));
			var column = Bag(1, 2);
			// A 2x1 item cannot stand upright in a 1x2 column, so it is placed turned over cells
			// (0,0) and (0,1).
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

			// Four units at 0.5 make the weight 4. Removing 1 keeps the entry (false) and leaves 3
			// units and weight 3.5.
			Assert.False(inventory.RemoveXUnitsOfItem(entry, 1));
			Assert.Equal((3, 3.5f), (entry.Item.Quantity, inventory.Weight));
			// Asking for more units than remain removes the whole entry (true), frees its cell and
			// leaves only the bag's weight 2. The listener fired once per removal call.
			Assert.True(inventory.RemoveXUnitsOfItem(entry, 5));
			Assert.Equal((2f, false, true, 2), (inventory.Weight, inventory.HaveItem(7), inventory.Slots[0, 0].IsEmpty, removed.Count));
			// Removing an item that is not in the inventory answers false.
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

			// The 2x1 item takes cells 0 and 1 of row 0, so the rope lands at x=2, drawn at 2×10 =
			// 20, with its quantity 3 as text.
			Assert.Equal((new Vector2(20, 0), "3"), (itemUIs[1].RectTr.anchoredPosition, itemUIs[1].GetComponentInChildren<TMP_Text>().text));
			// Cell (1,1) navigates up to the item covering (1,0), and the first item navigates
			// right to the rope.
			Assert.Equal((itemUIs[1], itemUIs[0]), (itemUIs[0].navigation.selectOnRight, ui.GetSlotUI(1, 1).navigation.selectOnUp));
			// Column 3 lies outside a grid 3 cells wide, so no slot is returned.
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
			// Left, middle and right presses on the item raise, in order, the left-click,
			// middle-click and submit events, the last one passing the item UI.
			foreach (var button in new[] { PointerEventData.InputButton.Left, PointerEventData.InputButton.Middle, PointerEventData.InputButton.Right })
				ExecuteEvents.Execute(item, new PointerEventData(EventSystem.current) { button = button }, ExecuteEvents.pointerDownHandler);
			// A click on an empty cell submits that slot's UI.
			UIInput.Click(ui.GetSlotUI(1, 0).gameObject);

			Assert.Equal(new[] { "left " + item.name, "middle", "submit InventoryItemUI", "submit InventorySlotUI" }, events);
		}

		[Fact]
		public void ABagGivesItsInventoryItsGridAndItsOwnWeight()
		{
			var inventory = Bag(4, 3);

			// The grid follows the bag's capacity, and an empty bag weighs its own 2.
			Assert.Equal((4, 3, 2f), (inventory.Slots.GetLength(0), inventory.Slots.GetLength(1), inventory.Weight));
		}
		/// <summary>The player's inventory screen as a scene holds it: the two inventories, the cursor, the event system
		/// and the input controller with the screen's actions on Q, E, PageUp and PageDown.</summary>
		internal class PlayerScreen : InventoryCanvas
		{
			public readonly List<InventoryItemUI> Consumed = new List<InventoryItemUI>();
			public SquareSelectionCursor Cursor;
			/// <summary>
			/// Records consumed items instead of acting on them, so the test can check that q
			/// reached Consume.
			/// </summary>
			public override void Consume(InventoryItemUI pItemUI) => Consumed.Add(pItemUI);

			public static (PlayerScreen, Inventory, Inventory) Build()
			{
				var asset = ScriptableObject.CreateInstance<InputActionAsset>();
				asset.AddControlScheme(UserInputController.KEYBOARD_CONTROL_SCHEME_NAME, "Keyboard", "Mouse");
				var map = asset.AddActionMap("Inventory");
				// The action names are the canvas's constants bound to q, e, pageUp and pageDown
				// under the keyboard scheme.
				foreach (var (action, key) in new[] { (FAST_ACTION_1, "q"), (FAST_ACTION_2, "e"), (PREVIOUS_PAGE, "pageUp"), (NEXT_PAGE, "pageDown") })
					map.AddAction(action, InputActionType.Button, "<Keyboard>/" + key);
				PlayerScreen screen;
				using (Engine.Loading())
				{
					var input = Scene.Add<PlayerInput>().Set("m_Actions", asset);
					input.gameObject.AddComponent<UserInputController>().Set("_input", input);
					Scene.Add<AudioManager>();
					var cursor = new GameObject("Cursor", typeof(RectTransform)).AddComponent<SquareSelectionCursor>().Set("_image", Scene.Add<Image>());
					var go = new GameObject("InventoryCanvas", typeof(RectTransform));
					// The canvas object is inactive when the component is added, so its fields are
					// set before it starts and the screen stays closed until Show.
					go.SetActive(false);
					screen = go.AddComponent<PlayerScreen>().Set("_eventSystem", Scene.Add<EventSystem>()).Set("_cursor", cursor);
					screen.Cursor = cursor;
				}
				var (player, world) = (Screen(), Screen());
				player.transform.SetParent(screen.transform);
				world.transform.SetParent(screen.transform);
				screen.Set("_characterInventoryUI", player).Set("_worldInventoryUI", world);
				// The player side gets a 2x2 bag and the world side a 2x1 bag, each shown by its
				// own screen.
				return (screen, Bag(2, 2, player), Bag(2, 1, world));
			}
		}

		private static uint SelectedId() => EventSystem.current.currentSelectedGameObject.GetComponent<InventoryItemUI>().InvItem.Item.ID;

		[Fact]
		public void InventoryScreenOpensOnTheWorldsFirstItemSwitchesPageAndClosesOnCancel()
		{
			var (screen, mine, ground) = PlayerScreen.Build();
			mine.AddItem(Item(Data(7, 5), 3));
			ground.AddItem(Item(Data(8, 5), 1));
			var active = new List<bool>();
			screen.ActiveTrigger += active.Add;

			screen.Show();
			// Three steps let the screen open and select. It opens on the world's item (id 8),
			// with the cursor parented to the selection.
			Engine.Step(); Engine.Step(); Engine.Step();
			Assert.Equal((8u, true), (SelectedId(), screen.Cursor.transform.parent == EventSystem.current.currentSelectedGameObject.transform));
			// pageUp moves to the player's page (id 7), and pageDown returns to the world's page
			// (id 8).
			DeviceInput.PressAndRelease("<Keyboard>/pageUp");
			Engine.Step(); Engine.Step(); Engine.Step();
			Assert.Equal(7u, SelectedId());
			DeviceInput.PressAndRelease("<Keyboard>/pageDown");
			Engine.Step();
			Assert.Equal(8u, SelectedId());
			// Cancel closes the canvas, and ActiveTrigger reported opening then closing.
			UIInput.Cancel();
			Assert.False(screen.gameObject.activeSelf);
			Assert.Equal(new[] { true, false }, active);
		}

		[Fact]
		public void SubmittingAnItemAsksForItsMenuAndAMovedItemLandsOnTheSubmittedCell()
		{
			var (screen, mine, _) = PlayerScreen.Build();
			mine.AddItem(Item(Data(7, 5), 3));
			var menus = new List<InventoryItemUI>();
			screen.OnItemSubmit += menus.Add;
			screen.Show();
			Engine.Step(); Engine.Step(); Engine.Step();
			var item = EventSystem.current.currentSelectedGameObject.GetComponent<InventoryItemUI>();

			// Submit asks once for the item's menu. e then starts a move, and submitting cell
			// (1,1) places the item there.
			UIInput.Submit();
			DeviceInput.PressAndRelease("<Keyboard>/e");
			Engine.Step();
			var player = screen.GetComponentInChildren<InventoryUI>();
			player.GetSlotUI(1, 1).Select();
			UIInput.Submit();
			Engine.Step(); Engine.Step(); Engine.Step();

			Assert.Equal(new[] { item }, menus);
			// The item now sits at (1,1), its old cell (0,0) is free, it is drawn at (10, -10)
			// because rows go downward, and the selection returns to it.
			Assert.Equal((1, 1, true, false), (item.InvItem.Xposition, item.InvItem.Yposition, mine.Slots[0, 0].IsEmpty, mine.Slots[1, 1].IsEmpty));
			Assert.Equal((new Vector2(10, -10), item.gameObject), (item.RectTr.anchoredPosition, EventSystem.current.currentSelectedGameObject));
			// q consumes the selected item.
			DeviceInput.PressAndRelease("<Keyboard>/q");
			Assert.Equal(new[] { item }, screen.Consumed);
		}
		[Fact]
		public void CharacterTellsItsInventoryListenersOfUnitsAddedAndRemovedUntilTheyLeave()
		{
			var inventory = new OWHInventory().Set("_itemsParent", new GameObject("Carried"));
			var volume = Scene.Add<UnityEngine.Rendering.Volume>();
			// The character is given a volume with a profile and a 2x2 bag data of weight 2 while
			// loading.
			volume.sharedProfile = ScriptableObject.CreateInstance<UnityEngine.Rendering.VolumeProfile>();
			var bag = Data(1, 1, pWeight: 2).Set("_xSlotCapacity", (byte)2).Set("_ySlotCapacity", (byte)2);
			OWHPlayerCharacter player;
			using (Engine.Loading())
				player = Scene.Add<OWHPlayerCharacter>().Set("_inventory", inventory).Set("_bagData", bag).Set("_volumeProfile", volume);
			ICharacterWithInventory owner = player;
			var told = new List<string>();
			System.Action<BaseItem, int> added = (i, n) => told.Add("+" + n);
			// The removal callback reads the quantity after the removal, so taking 1 of 3 reports
			// "-2".
			System.Action<BaseItem> removed = i => told.Add("-" + i.Quantity);

			owner.AddListenerToInventory(added, removed);
			player.AddItemToInventory(Item(Data(7, 5, pWeight: 1), 3));
			inventory.RemoveXUnitsOfItem(owner.InventoryItems[0], 1);
			owner.RemoveListenerToInventory(added, removed);
			// This add comes after the listeners were removed, so it is not reported, yet it still
			// counts: 3-1+1 = 3 units, and the weight is 2 + 3×1 = 5.
			player.AddItemToInventory(Item(Data(7, 5, pWeight: 1), 1));

			Assert.Equal(new[] { "+3", "-2" }, told);
			Assert.Equal((3, 5f), (player.ItemCountByID[7], inventory.Weight));
		}
}
}
