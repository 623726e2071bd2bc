using SELVILIN;
using Xunit;

namespace SELVILIN.Tests
{
	public class Part010InventoryTests : EngineTest
	{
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
	}
}
