namespace SELVILIN.OWH
{
    /// <summary>
    /// An item lying in the world: the player walks to it and collects it.
    /// </summary>
    public class OWHItem : Item<ItemData<BaseItem.ItemType>, BaseItem.ItemType>
    {
    }
}
