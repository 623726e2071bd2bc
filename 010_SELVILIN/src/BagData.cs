/*
 * Asset data for a bag item: a Small, Normal or Big subtype plus a slot grid capacity along X and
 * Y, each a byte, so at most 255 per axis; its item type is Equipment.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu(fileName = "BagData", menuName = "Data/Item/Bag")]
public class BagData : EquipmentData<BagData.BagType>
{
    #region Enums
    public enum BagType { Small, Normal, Big };
    #endregion

    #region Fields
    [SerializeField] private byte _xSlotCapacity;
    [SerializeField] private byte _ySlotCapacity;
    #endregion

    #region Properties
    public byte XSlotCapacity { get { return _xSlotCapacity; } }
    public byte YSlotCapacity { get { return _ySlotCapacity; } }
    #endregion

    public override BaseItem.ItemType Type => BaseItem.ItemType.Equipment;
}
