/*
 * Abstract base for an item in the scene: it holds a changeable quantity and leaves the item's
 * fixed details, actions and notifications to subclasses. Add moves quantity from another item
 * into this stack up to the stack limit. GameObjectCopy spawns a fresh prefab instance and has its
 * BaseItem copy from this one.
 */
using System;
using UnityEngine;
using SELVILIN.Extensions;
using SELVILIN.Localization;
public abstract class BaseItem : MonoBehaviour, INommable
{
    public enum ItemType { Trap, Material, Consumable, Equipment, Weapon, Tool };
    #region Fields
    [SerializeField] private int _quantity;   

    #endregion

    #region Properties
    public int Quantity { get { return _quantity; } 
        // The value is stored even at zero or below; only a log reminds the caller to destroy the
        // item, since nothing here does.
        set 
        {
            if (value<=0)
                Debug.Log($"Quantity of {LocalizedName} is 0--Don't forget to Destroy"); 
            _quantity = value;
        }
    }
    public GameObject GameObjectCopy
    {
        get
        {
            GameObject o = Instantiate(Prefab);
            o.GetComponent<BaseItem>().GetCopyOf(this);
            return o;
        }
    }
    public abstract uint ID { get; }
    public abstract string LocalizedName { get; }
    public abstract float Weight { get; }
    public abstract int StackNumber { get; }
    public abstract byte SlotSizeX { get; }
    public abstract byte SlotSizeY { get; }

    public abstract GameObject Prefab { get; }
    public abstract ItemType Type { get; }
    public abstract Sprite Sprite { get; }
    public abstract Gender Gender { get; }
    public abstract ItemNotification AddedNotification(int pQty = 0);
    public abstract ItemNotification RemovedNotification(int pQty = 0);
    public abstract ItemNotification UsedNotification(int pQty = 0);
    public abstract ItemActions Actions { get; }
    public abstract string LocalizedDescription { get; }
    /// <summary>
    /// The bare ID as text, e.g. ID 42 gives "42", without the "Item_" prefix that
    /// BaseItemData.KeyName uses.
    /// </summary>
    public string KeyName => $"{ID}";
    #endregion


    #region Methods
    /// <summary>
    /// Returns how much was moved and subtracts it from pItem. Full stack returns 0; if all fits,
    /// all moves; otherwise only the remaining room moves, e.g. StackNumber 10, Quantity 7,
    /// pQuantity 5 gives 3, leaving this at 10 and taking 3 from pItem.
    /// </summary>
    public virtual int Add(BaseItem pItem, int pQuantity)
    {

        if (Quantity >= StackNumber)
        {
            return 0;
        }
        if(Quantity + pQuantity <= StackNumber)
        {
            Quantity += pQuantity;
            pItem.Quantity -= pQuantity;
            return pQuantity;
        }

        int number = StackNumber- Quantity;
        Quantity += number;
        pItem.Quantity -= number;
        return number;

    }


    /// <summary>
    /// Items match by ID alone, and null never matches; this is an overload, so object.Equals and
    /// == keep reference equality.
    /// </summary>
    public virtual bool Equals(BaseItem I)
    {
        if (I != null)
        {
            if (ID == I.ID)
                return true;
            return false;

        }
        return false;
    }


    public override string ToString()
    {
        return $"Name: {LocalizedName} Weight: {Weight} StackNumber: {StackNumber}";
    }



    #endregion
}
