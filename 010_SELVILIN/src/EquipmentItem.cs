/*
 * Equipment items add Give and Equip to whatever actions the base Item class reports.
 */
using UnityEngine;
using System;

public class EquipmentItem<T, K> : Item<T,K> where T : ItemData<K> where K : Enum
{
    #region Properties
    public override ItemActions Actions => base.Actions | ItemActions.Give | ItemActions.Equip;
    #endregion
}
