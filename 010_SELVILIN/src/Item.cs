using System;
using UnityEngine;
using SELVILIN.Extensions;

/// <summary>
/// An item instance read from its data asset: every stat, the sprite, the localized texts and the
/// notifications come from _data, only the quantity is the instance's own.
/// </summary>
public class Item<T, K> : BaseItem where T : ItemData<K> where K : Enum
{
    #region Fields
    [SerializeField] protected T _data;
    #endregion

    #region Properties
    public override uint ID => _data.ID;
    public override string LocalizedName => _data.LocalizedName(Quantity);
    public override float Weight => _data.Weight;
    public override int StackNumber => _data.StackNumber;
    public override byte SlotSizeX => _data.SlotSizeX;
    public override byte SlotSizeY => _data.SlotSizeY;
    public override GameObject Prefab => _data.Prefab;
    public override ItemType Type => _data.Type;
    public override Sprite Sprite => _data.Sprite;
    public override Gender Gender => _data.Gender;
    public override string LocalizedDescription => _data.LocalizedDescription;

    /// <summary>
    /// Every item can be inspected, moved and dropped; a stack of more than one can be split and a
    /// consumable consumed.
    /// </summary>
    public override ItemActions Actions => ItemActions.Inspect | ItemActions.Move | ItemActions.Drop
        | (StackNumber > 1 ? ItemActions.Split : 0) | (Type == ItemType.Consumable ? ItemActions.Consume : 0);
    #endregion

    public override ItemNotification AddedNotification(int pQty = 0) => _data.AddedNotification(pQty);
    public override ItemNotification RemovedNotification(int pQty = 0) => _data.RemovedNotification(pQty);
    public override ItemNotification UsedNotification(int pQty = 0) => _data.UsedNotification(pQty);
}
