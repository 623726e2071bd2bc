using UnityEngine;

/// <summary>
/// Tells that units of an item were added, removed or used. The key is "Item_" plus the type, e.g.
/// "Item_Added", with the item's name for that quantity as its argument.
/// </summary>
public class ItemNotification : INotification
{
    private const string ITEM_PREFIX = "Item";

    private readonly BaseItemData _item;
    private readonly ItemNotificationType _type;
    private readonly int _quantity;

    public string NotificationKey => string.Format("{0}_{1}", ITEM_PREFIX, _type);
    public object[] NotificationArguments => new object[] { _item.LocalizedName(_quantity) };
    public Sprite Sprite => _item.Sprite;

    public ItemNotification(BaseItemData pItem, ItemNotificationType pType, int pQuantity)
    {
        _item = pItem;
        _type = pType;
        _quantity = pQuantity;
    }

    public enum ItemNotificationType
    {
        Added,
        Removed,
        Used
    }
}
