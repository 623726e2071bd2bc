using UnityEngine;

namespace SELVILIN.OWH
{
    /// <summary>
    /// The data of an item lying in the world (OWHItem): its item type is its subtype.
    /// </summary>
    [CreateAssetMenu(fileName = "ItemData", menuName = "Data/Item/Item")]
    public class OWHItemData : ItemData<BaseItem.ItemType>
    {
        public override BaseItem.ItemType Type => _subType;
    }
}
