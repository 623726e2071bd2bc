/*
 * An equipment item that owns an Inventory, reads its X and Y slot capacities from the bag data,
 * and hands itself to that Inventory's Initialise in Unity's Start.
 */
using UnityEngine;

public class BagItem : EquipmentItem<BagData,BagData.BagType>, IItemContainer
{
    #region Fields
    [SerializeField] private Inventory _inventory;
    #endregion

    #region Properties
    public Inventory Inventory => _inventory;
    public byte XSlotCapacity => _data.XSlotCapacity;
    public byte YSlotCapacity => _data.YSlotCapacity;
    #endregion

    public void Start()
    {
        _inventory.Initialise(this);
    }
}
