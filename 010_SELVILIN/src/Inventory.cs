/*
 * Keeps items in a two-dimensional slot grid whose size comes from the container passed to
 * Initialise, so Initialise must run before any add or remove, since Slots and Container stay null
 * until then. AddItem first tops up matching existing stacks, then repeatedly looks for a free
 * rectangle (unrotated, then rotated for non-square items) and creates new stacks capped at the
 * item's StackNumber. A running item weight is kept in step with every add and removal. The
 * optional displayer is told about each change, and the two delegates report units added or
 * removed.
 */
using static SELVILIN.Extensions.CustomDelegate;
using SELVILIN;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Inventory
{
    [SerializeField]
    protected GameObject _itemsParent = null;

    [SerializeField]
    private Transform _dropZone;

    [SerializeField]
    private List<InventoryItem> _items = new List<InventoryItem>();

    [SerializeField] 
    private InventoryUI _displayer;

    public GenericDelegate<BaseItem, int> OnItemUnitAdded;
    public GenericDelegate<BaseItem> OnItemUnitRemoved;

    private float m_ItemsWeight;
    /// <summary>
    /// Total carried weight is the running weight of the stored items plus the container's own
    /// weight.
    /// </summary>
    public float Weight => m_ItemsWeight + Container.Weight;

    public IItemContainer Container { get; private set; }
    public InventorySlot[,] Slots { get; private set; }
    public List<InventoryItem> Items => _items;

    public Vector3 DropZone => _dropZone.position;

    /// <summary>
    /// Builds a fresh dictionary on every read, summing quantities of stacks that share an ID; for
    /// example, two stacks of ID 5 holding 3 and 4 give {5: 7}.
    /// </summary>
    public Dictionary<uint, int> ItemCountByID
    {
        get
        {
            Dictionary<uint, int> Items = new Dictionary<uint, int>();
            for (int i = 0; i < _items.Count; i++)
            {
                if (Items.TryAdd(_items[i].Item.ID, _items[i].Item.Quantity) == false)
                {
                    Items[_items[i].Item.ID] += _items[i].Item.Quantity;
                }
            }
            return Items;
        }
    }

    #region Specific functions to modify items in inventory/storage

    /// <summary>
    /// Scans rows from the top (y outer, x inner), so the first fit found is the topmost, then
    /// leftmost, position; rotation just swaps the width and height used. The loop bounds keep the
    /// footprint inside the grid: on a grid 10 wide, an item 3 wide only tries x from 0 to 7.
    /// Returns {-1, -1} when nothing fits.
    /// </summary>
    private int[] FreePositionItem(BaseItem pItem, bool pItemRotation)
    {
        byte[] ItemSize = new byte[2]; // [X, Y]
        if (pItemRotation == false)
        {
            ItemSize[0] = pItem.SlotSizeX;
            ItemSize[1] = pItem.SlotSizeY;
        }
        else
        {
            ItemSize[0] = pItem.SlotSizeY;
            ItemSize[1] = pItem.SlotSizeX;
        }

        //have x loop inside
        
        for (int y = 0; y < Slots.GetLength(1) - (ItemSize[1] - 1); y++)
        {
            for (int x = 0; x < Slots.GetLength(0) - (ItemSize[0] - 1); x++)
            {
                if (Slots[x, y].IsEmpty)
                {
                    bool CanCarryItem = true;
                    // The first row starts at subX = 1 because the anchor slot (x, y) was already
                    // found empty; the later rows check every column.
                    for (int subX = 1; subX < ItemSize[0]; subX++)
                    {
                        if (!Slots[x+subX,y].IsEmpty)
                        {
                            CanCarryItem = false;
                            break;
                        }
                    }

                    for (int subY = 1; subY < ItemSize[1] && CanCarryItem; subY++)
                    {
                        for (int subX = 0; subX < ItemSize[0]; subX++)
                        {
                            if (!Slots[x+subX,y+subY].IsEmpty)
                            {
                                CanCarryItem = false;
                                break;
                            }
                        }
                    }

                    if (CanCarryItem)
                        return new int[2] { x, y };
                }
            }
        }
        
        return new int[2] { -1, -1 };
    }

    /// <summary>
    /// Collects the slots column by column from (pX, pY), using the size reported by the
    /// InventoryItem, so the array holds width times height entries.
    /// </summary>
    private InventorySlot[] GetSlotsOccupyBy(InventoryItem pInvItem, int pX, int pY)
    {

        byte[] ISize = pInvItem.SlotSize;
        InventorySlot[] OccupiedSlots = new InventorySlot[ISize[0] * ISize[1]];
        int CurrentIndex = 0;
        for (int i = 0; i <= ISize[0] - 1; i++)
        {
            for (int j = 0; j <= ISize[1] - 1; j++)
            {
                OccupiedSlots[CurrentIndex] = Slots[pX + i, pY + j];
                ++CurrentIndex;
            }
        }

        return OccupiedSlots;
    }

    /// <summary>
    /// Places at most one full stack; for example, asking for 25 units of an item with StackNumber
    /// 10 places 10, removes 10 from the source item's Quantity and returns 10, leaving the caller
    /// to loop for the rest. The weight of the placed units is added here, not by AddItem.
    /// </summary>
    private int AddNewItem(BaseItem pItem, int pQuantity, int pX, int pY, bool pIsRotate)
    {
        if (pQuantity > pItem.StackNumber)
        {
            pQuantity = pItem.StackNumber;
        }
        InventoryItem NewInvItem = new InventoryItem(AddItemComponent(pItem), pX, pY, pIsRotate);
        Items.Add(NewInvItem);
        NewInvItem.Item.Quantity = pQuantity;
        m_ItemsWeight += pItem.Weight * pQuantity;
        pItem.Quantity -= pQuantity;
        NewInvItem.ChangeOccupySlots(GetSlotsOccupyBy(NewInvItem, pX, pY));

        if (_displayer != null)
        {
            _displayer.CreateItemImage(NewInvItem, true);
        }
        
        return pQuantity;
    }

    /// <summary>
    /// The base version supplies no item; overriding classes provide the BaseItem instance that the
    /// new stack stores.
    /// </summary>
    protected virtual BaseItem AddItemComponent(BaseItem pItem)
    {

        return null;
    }

    /// <summary>
    /// Returns 0 when no free position exists in this orientation, which AddItem treats as "no
    /// room" and which ends its placing loop.
    /// </summary>
    private int FindFreePosAndAdd(BaseItem pItem, int pQuantity, bool pRotate)
    {
        int[] FirstFreeslot = FreePositionItem(pItem, pRotate);
        if (FirstFreeslot[0] >= 0)
        {
            return AddNewItem(pItem, pQuantity, FirstFreeslot[0], FirstFreeslot[1], pRotate);

        }

        return 0;
    }

    #endregion

    public void Initialise(IItemContainer container)
    {
        // The dimensions of the new grid are logged before it is built.
        LogManager.Gameplay.Log($"Inventory initialisation x:{container.XSlotCapacity} y:{container .YSlotCapacity}");
        Container = container;
        Slots = new InventorySlot[Container.XSlotCapacity, Container.YSlotCapacity];
        for (int x = 0; x < Container.XSlotCapacity; x++)
        {
            for (int y = 0; y < Container.YSlotCapacity; y++)
            {
                Slots[x, y] = new InventorySlot(x, y);
            }
        }
        
        // Logs the total slot count and the displayer once the grid is built.
        LogManager.Gameplay.Log($"Inventory loaded {Slots.LongLength} slots displayer {_displayer}");
        
        if (_displayer != null)
        {
            // The displayer is only bound after the grid exists, so it can read Slots.
            _displayer.SetInventory(this);
        }
    }
    
    /// <summary>
    /// Adds the item's whole current Quantity; a null item passes 0 here and is then rejected by
    /// the overload.
    /// </summary>
    public int AddItem(BaseItem pItem)
    {
        return AddItem(pItem, pItem != null ? pItem.Quantity : 0);
    }

    public int AddItem(BaseItem pItem, int pQuantity)
    {
        if (pItem != null)
        {
            // Units that fit into existing stacks are weighed here, because only AddNewItem adds
            // weight for new stacks.
            int NewQuantity = AddItemToExisting(pItem, pQuantity);
            int TotalQuantity = 0;

            if (NewQuantity > 0)
            {
                m_ItemsWeight += pItem.Weight * NewQuantity;
                pQuantity -= NewQuantity;
                TotalQuantity += NewQuantity;
            }

            if (pQuantity > 0)
            {
                // Each placement lowers pQuantity, which ends this loop once every requested unit
                // is placed.
                while (pQuantity > 0)
                {
                    NewQuantity = FindFreePosAndAdd(pItem, pQuantity, false);
                    if (NewQuantity > 0)
                    {
                        TotalQuantity += NewQuantity;
                        pQuantity -= NewQuantity;
                        continue;
                    }

                    // Only non-square items are retried rotated, since a square footprint is the
                    // same either way; if both tries fail, the loop stops and the unplaced units
                    // stay on pItem.
                    if (pItem.SlotSizeX != pItem.SlotSizeY)
                    {
                        NewQuantity = FindFreePosAndAdd(pItem, pQuantity, true);
                        if (NewQuantity > 0)
                        {
                            TotalQuantity += NewQuantity;
                            pQuantity -= NewQuantity;
                            continue;
                        }
                    }
                    else
                    {
                        LogManager.Gameplay.Log("Inventory is full");
                        break;
                    }
                    LogManager.Gameplay.Log("Inventory is full");
                    break;
                }
            }

            // Fires even when nothing was placed, with a count of 0.
            OnItemUnitAdded?.Invoke(pItem, TotalQuantity);

            return TotalQuantity;
        }

        Debug.LogError("Item is null");
        return 0;
    }

    /// <summary>
    /// Offers the remaining quantity to every stack that Equals the item; each stack's Add returns
    /// how many units it accepted, and the scan stops early once nothing is left.
    /// </summary>
    private int AddItemToExisting(BaseItem pItem, int pQuantity)
    {
        int Current;
        int TotalQuantity = 0;
        foreach (var ITEM in _items)
        {
            if (ITEM.Item.Equals(pItem))
            {
                Current = ITEM.Item.Add(pItem, pQuantity);
                if (Current != 0)
                {
                    pQuantity -= Current;
                    TotalQuantity += Current;

                    if (_displayer != null)
                    {
                        _displayer.UpdateItemQuantity(ITEM);
                    }
                    
                    if (pQuantity == 0)
                        break;
                }
            }
        }
        return TotalQuantity;
    }

    /// <summary>
    /// Matches by reference rather than Equals; if no stack holds this exact instance, null is
    /// passed on and false is returned.
    /// </summary>
    public bool RemoveItem(BaseItem pItem)
    {
        Debug.Log($"removing from inventory  {pItem}");
        InventoryItem ToRem = null;
        foreach (InventoryItem invItem in _items)
        {
            if (invItem.Item == pItem)
            {
                ToRem = invItem;
                Debug.Log($"Found  {pItem}");
                break;
            }
                
        }
        return RemoveItem(ToRem);
    }

    /// <summary>
    /// Frees the grid slots before dropping the entry, then subtracts the weight of the whole
    /// stack.
    /// </summary>
    public bool RemoveItem(InventoryItem pItem)
    {
        if (pItem != null)
        {
            pItem.RemoveOccupySlots();
            Items.Remove(pItem);
            m_ItemsWeight -= pItem.Item.Weight * pItem.Item.Quantity;

            if (_displayer != null)
            {
                _displayer.RemoveItemImage(pItem);
            }
            
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns true only when the stack is emptied and removed; for example, removing 2 from a
    /// stack of 5 leaves 3 and returns false, while removing 5 removes the stack and returns true.
    /// The event fires in both cases.
    /// </summary>
    public bool RemoveXUnitsOfItem(InventoryItem pItem, int pQuantity)
    {
        pItem.Item.Quantity -= pQuantity;
        m_ItemsWeight -= pItem.Item.Weight * pQuantity;
        OnItemUnitRemoved?.Invoke(pItem.Item);
        if (pItem.Item.Quantity > 0)
        {
            return false;
        }
        
        RemoveItem(pItem);
        return true;
    }

    /// <summary>
    /// A linear scan by ID that stops at the first stack with that ID.
    /// </summary>
    public bool HaveItem(uint pItemId)
    {
        foreach (var item in _items)
        {
            if (item.Item.ID == pItemId)
            {
                return true;
            }
        }
        return false;
    }
}
