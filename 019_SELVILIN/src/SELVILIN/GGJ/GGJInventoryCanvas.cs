namespace SELVILIN.GGJ
{
    /// <summary>
    /// The game's inventory screen: the character's bag and the world's items, as InventoryCanvas shows them.
    /// Consuming a consumable item uses up one of its units in the character's bag.
    /// </summary>
    public class GGJInventoryCanvas : InventoryCanvas
    {
        public override void Consume(InventoryItemUI pItemUI)
        {
            if (pItemUI.InvItem.Item.Type == BaseItem.ItemType.Consumable)
            {
                _characterInventoryUI.RemoveXUnitsOfItem(pItemUI.InvItem, 1);
            }
        }
    }
}
