/*
 * A grid cell view tied to an InventorySlot; a left press runs the normal Selectable press, then
 * raises the submit event.
 */
using UnityEngine.EventSystems;

namespace SELVILIN
{
    public class InventorySlotUI : InventorySelectable
    {
        public InventorySlot Slot;
        public override void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            base.OnPointerDown(eventData);
            OnSubmit(eventData);
        }
    }
}
