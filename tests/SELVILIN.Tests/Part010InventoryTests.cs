using UnityEngine;
using Xunit;
using Rope = EquipmentItem<BagData, BagData.BagType>;

namespace SELVILIN.Tests
{
	public class Part010InventoryTests : EngineTest
	{
		private static BagData Data(uint pId, int pStack, byte pX = 1, byte pY = 1) =>
			ScriptableObject.CreateInstance<BagData>().Set("_id", pId).Set("_stackNumber", pStack).Set("_slotSizeX", pX).Set("_slotSizeY", pY);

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
			Scene.Localization();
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
	}
}
