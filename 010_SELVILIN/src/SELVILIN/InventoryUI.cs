/*
 * Builds the on-screen grid for one inventory and keeps it in step with it. SetInventory must run
 * first: it sets _inventory and _slotsUI, which every other method reads. Each InventoryItem maps
 * to one image in _itemsUI, and adding or removing an image rebuilds the explicit navigation.
 * RemoveItem and RemoveXUnitsOfItem only change the inventory and leave the images as they are.
 */
using System.Collections.Generic;
using System.Linq;
using SELVILIN.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace SELVILIN
{
    /// <summary>
    /// Shows one inventory: a cell per slot and, over them, an image per item, and passes their events on.
    /// Keyboard and gamepad navigation go from cell to cell, an item taking the place of the cells it covers.
    /// </summary>
    public class InventoryUI : MonoBehaviour
    {
        [SerializeField]
        private InventorySlotUI _slotPrefab;
        [SerializeField]
        private InventoryItemUI _itemPrefab;
        [SerializeField]
        private RectTransform   _slotsParent;
        [SerializeField]
        private RectTransform   _itemsParent;
        [SerializeField]
        private Vector2         _slotSize = new Vector2(64, 64);

        private Inventory                                   _inventory;
        private InventorySlotUI[,]                          _slotsUI;
        private readonly Dictionary<InventoryItem, InventoryItemUI> _itemsUI = new Dictionary<InventoryItem, InventoryItemUI>();

        public CustomDelegate.GenericDelegate<InventorySelectable> OnSelected;
        public CustomDelegate.GenericDelegate<InventorySelectable> OnSubmit;
        public CustomDelegate.GenericDelegate<InventorySelectable> OnCancel;
        public CustomDelegate.GenericDelegate<InventorySelectable> OnEnter;
        public CustomDelegate.GenericDelegate<GameObject>          OnLeftClick;
        public CustomDelegate.GenericDelegate<GameObject>          OnMiddleClick;

        /// <summary>
        /// The first item in the inventory's order, or the top-left cell when there is none.
        /// </summary>
        public Selectable First => _inventory.Items.Where(_itemsUI.ContainsKey).Select(x => (Selectable)_itemsUI[x]).DefaultIfEmpty(GetSlotUI(0, 0)).First();

        /// <summary>
        /// Builds a cell per slot and an image per item already held.
        /// </summary>
        public void SetInventory(Inventory pInventory)
        {
            _inventory = pInventory;
            _slotsUI   = new InventorySlotUI[pInventory.Slots.GetLength(0), pInventory.Slots.GetLength(1)];
            foreach (InventorySlot lSlot in pInventory.Slots)
            {
                InventorySlotUI lSlotUI = Instantiate(_slotPrefab, _slotsParent);
                lSlotUI.Slot                         = lSlot;
                // UI y grows upward, so rows go down with negative y; slot (2, 1) with 64×64 cells
                // sits at (128, -64).
                lSlotUI.RectTr.anchoredPosition      = new Vector2(lSlot.XPosition * _slotSize.x, -lSlot.YPosition * _slotSize.y);
                // The grid is indexed by each slot's own position, so those positions must fall
                // inside the Slots array's two lengths.
                _slotsUI[lSlot.XPosition, lSlot.YPosition] = lSlotUI;
                AddListeners(lSlotUI);
            }
            foreach (InventoryItem lItem in pInventory.Items)
            {
                // Navigation is not rebuilt for each image here; it is built once after the loop.
                CreateItemImage(lItem, false);
            }
            UpdateNavigation();
        }

        public void CreateItemImage(InventoryItem pItem, bool pUpdateNavigation)
        {
            InventoryItemUI lItemUI = Instantiate(_itemPrefab, _itemsParent);
            lItemUI.Init(pItem, _slotSize.x, _slotSize.y);
            AddListeners(lItemUI);
            lItemUI.OnLeftClickEvent   += x => OnLeftClick?.Invoke(x);
            lItemUI.OnMiddleClickEvent += x => OnMiddleClick?.Invoke(x);
            // Keyed by the item so that UpdateItemQuantity and RemoveItemImage can find this image
            // later.
            _itemsUI[pItem] = lItemUI;
            if (pUpdateNavigation)
            {
                UpdateNavigation();
            }
        }

        public void UpdateItemQuantity(InventoryItem pItem)
        {
            // An item with no image throws KeyNotFoundException.
            _itemsUI[pItem].UpdateItemQuantity();
        }

        public void RemoveItemImage(InventoryItem pItem)
        {
            // An item with no image does nothing and leaves navigation unchanged.
            if (_itemsUI.Remove(pItem, out InventoryItemUI lItemUI))
            {
                Destroy(lItemUI.gameObject);
                UpdateNavigation();
            }
        }

        public bool RemoveItem(InventoryItem pItem)
        {
            // Only the inventory changes; the image stays until RemoveItemImage is called for it.
            return _inventory.RemoveItem(pItem);
        }

        public bool RemoveXUnitsOfItem(InventoryItem pItem, int pQuantity)
        {
            return _inventory.RemoveXUnitsOfItem(pItem, pQuantity);
        }

        /// <summary>
        /// The slot at (pX, pY), or null outside the grid.
        /// </summary>
        public InventorySlot GetSlot(int pX, int pY)
        {
            return GetSlotUI(pX, pY)?.Slot;
        }

        public InventorySlotUI GetSlotUI(int pX, int pY)
        {
            // Outside the grid this gives null, which GetSlot passes on through its ?. access.
            bool lInside = pX >= 0 && pY >= 0 && pX < _slotsUI.GetLength(0) && pY < _slotsUI.GetLength(1);
            return lInside ? _slotsUI[pX, pY] : null;
        }

        /// <summary>
        /// Shows or hides the inventory; when shown, returns the item to select first (null if empty).
        /// </summary>
        public InventoryItemUI Show(bool pShow)
        {
            gameObject.SetActive(pShow);
            // With at least one image, First returns an item image in the inventory's order, which
            // the cast needs.
            return pShow && _itemsUI.Count > 0 ? (InventoryItemUI)First : null;
        }

        /// <summary>
        /// Links every cell to its neighbours. A cell covered by an item stands for that item, and an item
        /// being moved (holding no slot) covers none.
        /// </summary>
        public void UpdateNavigation()
        {
            int lWidth = _slotsUI.GetLength(0), lHeight = _slotsUI.GetLength(1);
            Selectable[,] lCells = new Selectable[lWidth, lHeight];
            // Array.Copy flattens both arrays in the same order, and they have the same shape, so
            // each cell keeps its (x, y).
            System.Array.Copy(_slotsUI, lCells, _slotsUI.Length);
            // An item with a null Occupy is not covering any cell, so those cells keep their slot
            // cells.
            foreach (KeyValuePair<InventoryItem, InventoryItemUI> lItem in _itemsUI.Where(x => x.Key.Occupy != null))
            {
                foreach (InventorySlot lSlot in lItem.Key.Occupy)
                {
                    lCells[lSlot.XPosition, lSlot.YPosition] = lItem.Value;
                }
            }

            // A cell holding the same Selectable is skipped, so an item spanning several cells
            // never links to itself. Outside the grid it gives null.
            Selectable Neighbour(Selectable pFrom, int pX, int pY) =>
                pX >= 0 && pY >= 0 && pX < lWidth && pY < lHeight && lCells[pX, pY] != pFrom ? lCells[pX, pY] : null;

            Dictionary<Selectable, Navigation> lNavigations = new Dictionary<Selectable, Navigation>();
            for (int y = 0; y < lHeight; y++)
            {
                for (int x = 0; x < lWidth; x++)
                {
                    Selectable lCell = lCells[x, y];
                    // An item covering several cells shares one Navigation. Rows are scanned from
                    // top to bottom and left to right, and ??= keeps the first neighbour found.
                    // For a 2×2 item at (0, 0), down comes from the cell below (0, 1), in the left
                    // column.
                    if (!lNavigations.TryGetValue(lCell, out Navigation lNav))
                    {
                        lNav = new Navigation { mode = Navigation.Mode.Explicit };
                    }
                    lNav.selectOnUp    ??= Neighbour(lCell, x, y - 1);
                    lNav.selectOnDown  ??= Neighbour(lCell, x, y + 1);
                    lNav.selectOnLeft  ??= Neighbour(lCell, x - 1, y);
                    lNav.selectOnRight ??= Neighbour(lCell, x + 1, y);
                    // Navigation is a struct, so the changed copy must be stored back or the links
                    // set above are lost.
                    lNavigations[lCell] = lNav;
                }
            }
            foreach (KeyValuePair<Selectable, Navigation> lNav in lNavigations)
            {
                // Assigned only after the scan, so each item receives links merged from all the
                // cells it covers.
                lNav.Key.navigation = lNav.Value;
            }
        }

        /// <summary>
        /// Slot cells and item images both raise these events through the same four delegates.
        /// </summary>
        private void AddListeners(InventorySelectable pSelectable)
        {
            pSelectable.OnSelectEvent += x => OnSelected?.Invoke(x);
            pSelectable.OnSubmitEvent += x => OnSubmit?.Invoke(x);
            pSelectable.OnCancelEvent += x => OnCancel?.Invoke(x);
            pSelectable.OnEnterEvent  += x => OnEnter?.Invoke(x);
        }
    }
}
