/*
 * Items backed by handed data add Draw on top of the Give and Equip actions of equipment.
 */
using UnityEngine;
using System;

public class HandedItem<T,K> : EquipmentItem<T,K> where T : HandedItemData<K> where K : Enum
{
    #region Properties
    public override ItemActions Actions => base.Actions | ItemActions.Draw;
    #endregion
}
