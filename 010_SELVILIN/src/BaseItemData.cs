/*
 * Shared item data stored as ScriptableObject assets: ID, weight, stack limit, slot size (default
 * 1×1), prefab, model, sprite and gender, plus localization keys and notification builders built
 * from the ID. The generic layers below add an enum subtype, then handed placement details. Names
 * and descriptions come from the "Item" table, keyed by ID.
 */
using System;
using UnityEngine;

using SELVILIN.Extensions;
using SELVILIN.Localization;

using UnityEngine.Localization;
using UnityEngine.Localization.Tables;

public abstract class BaseItemData : ScriptableObject
{
    #region static readonly
    public static string ITEM_TABLE_NAME = "Item";
    public static string ITEM_PREFIX = "Item_";
    public static string DESCRIPTION_SUFFIX = "_Dsc";
    #endregion
    #region Fields
    [SerializeField] private uint _id;
    [SerializeField] private float _weight;
    [SerializeField] private int _stackNumber;

    [SerializeField] private byte _slotSizeX=1;
    [SerializeField] private byte _slotSizeY=1;

    [SerializeField] private GameObject _prefab;
    [SerializeField] private GameObject _model;
    [SerializeField] private Sprite _sprite;
    [field: SerializeField]
    public Gender Gender { get; private set; }
    #endregion

    #region Properties
    public abstract BaseItem.ItemType Type { get; }
    public uint ID { get { return _id; } }
    public float Weight { get { return _weight; } }
    public int StackNumber { get { return _stackNumber; } }
    public byte SlotSizeX { get { return _slotSizeX; } }
    public byte SlotSizeY { get { return _slotSizeY; } }

    public GameObject Prefab { get { return _prefab; } }
    public GameObject Model { get { return _model; } }
    public Sprite Sprite { get { return _sprite; } }
    /// <summary>
    /// ID 42 gives "Item_42", and the description key appends "_Dsc", giving "Item_42_Dsc".
    /// </summary>
    public string KeyName { get => $"{ITEM_PREFIX}{_id}"; }
    #endregion


    /// <summary>
    /// The quantity goes to the localization manager with the key, so the text can depend on the
    /// count.
    /// </summary>
    public string LocalizedName(int pQty)
    {
        return LocalizationManager.Instance.GetLocalizedString(ITEM_TABLE_NAME, KeyName, pQty);
    }
    /// <summary>
    /// Returns an unresolved LocalizedString whose argument 0 is the quantity, for formatting later
    /// when the string is looked up.
    /// </summary>
    public LocalizedString GetLocalizedString(int pQty)
    {
        LocalizedString locString = new LocalizedString(ITEM_TABLE_NAME, KeyName);
        locString.Arguments = new object[] { pQty };
        return locString;
    }
    public string LocalizedDescription => LocalizationManager.Instance.GetLocalizedString(ITEM_TABLE_NAME, KeyName + DESCRIPTION_SUFFIX);

    /// <summary>
    /// Each notification builder tags this data with Added, Removed or Used and the given quantity.
    /// </summary>
    public ItemNotification AddedNotification(int pQty)
    {
        return new ItemNotification(this, ItemNotification.ItemNotificationType.Added, pQty);
    }

    public ItemNotification RemovedNotification(int pQty)
    {
        return new ItemNotification(this, ItemNotification.ItemNotificationType.Removed, pQty);
    }

    public ItemNotification UsedNotification(int pQty)
    {
        return new ItemNotification(this, ItemNotification.ItemNotificationType.Used, pQty);
    }
}
public abstract class EquipmentData<T> : ItemData<T> where T : Enum
{
    #region Enums
    public enum EquipmentType { Weapon, Garment, Tool };

    #endregion
}
/// <summary>
/// Adds which hand type to use, the spawn position and rotation for the held object, and an
/// animation type that each subclass supplies.
/// </summary>
public abstract class HandedItemData<T> : EquipmentData<T> where T : Enum
{
    #region Fields
    [field: SerializeField]
    public HandedType HandedType { get; private set; }
    [field: SerializeField]
    public Vector3 HandedSpawnPosition { get; private set; }
    [field: SerializeField]
    public Quaternion HandedSpawnRotation { get; private set; }
    #endregion

    public abstract HandedAnimationType AnimationType { get; }
}
/// <summary>
/// Adds a subtype drawn from an enum that each item family chooses, such as BagType for bags.
/// </summary>
public abstract class ItemData<T> : BaseItemData where T : Enum
{
    #region Fields
    [SerializeField] protected T _subType;
    #endregion

    #region Properties
    public T SubType { get { return _subType; } }
    #endregion


}
