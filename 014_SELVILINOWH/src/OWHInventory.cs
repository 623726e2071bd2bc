using System;
using UnityEngine;

namespace SELVILIN.OWH
{
    /// <summary>
    /// A character's inventory. Each new stack is an inactive copy of the item, made from its prefab and
    /// kept under the items parent, so the world object can be destroyed once it is emptied.
    /// </summary>
    [Serializable]
    public class OWHInventory : Inventory
    {
        protected override BaseItem AddItemComponent(BaseItem pItem)
        {
            GameObject lCopy = pItem.GameObjectCopy;
            lCopy.SetActive(false);
            lCopy.transform.SetParent(_itemsParent.transform, false);
            return lCopy.GetComponent<BaseItem>();
        }
    }
}
