/*
 * Places a BaseItem on an inventory grid. It keeps the item's top-left cell, a rotation flag that
 * swaps the footprint's width and height, and the slots the item currently marks as taken.
 * GetSlotPositions turns an origin cell into the footprint's list of cells. ChangeOccupySlots
 * moves the item by releasing its old slots, taking the new ones and copying the position from the
 * first of them.
 */
using System;
using UnityEngine;

    [Serializable]
    public class InventoryItem
    {
        public BaseItem       Item;
        public int            Xposition;
        public int            Yposition;
        public bool           IsRotate;
        private InventorySlot[] _occupy;

        /// <summary>
        /// Width comes first and height second, and rotation swaps them, so a 1x3 item reports {3,
        /// 1}.
        /// </summary>
        public byte[]         SlotSize
        {
            get
            {
                if (!IsRotate)
                {
                    return new byte[] { Item.SlotSizeX, Item.SlotSizeY };
                }
                return new byte[] { Item.SlotSizeY, Item.SlotSizeX };
            }
        }

        public InventorySlot[] Occupy
        {
            get
            {
                return _occupy;
            }
        }

        public InventoryItem(BaseItem I, int x, int y, bool pIsRotate)
        {
            Item      = I;
            Xposition = x;
            Yposition = y;
            IsRotate  = pIsRotate;
        }

        public void Drop()
        {
        }


        public void RemoveOccupySlots()
        {
            if (_occupy != null)
            {
                foreach (InventorySlot lInventorySlot in _occupy)
                {
                    lInventorySlot.RemoveItem();
                }
                _occupy = null;
            }
        }

        /// <summary>
        /// pNewSlots needs at least one entry, and its first entry becomes the origin, which
        /// matches GetSlotPositions listing the origin cell first.
        /// </summary>
        public void ChangeOccupySlots(InventorySlot[] pNewSlots)
        {
            RemoveOccupySlots();
            _occupy   = pNewSlots;
            Xposition = pNewSlots[0].XPosition;
            Yposition = pNewSlots[0].YPosition;

            foreach (InventorySlot lInventorySlot in _occupy)
            {
                lInventorySlot.AddItem();
            }
        }

        public Vector2[] GetOccupiedSlotPositions()
        {
            return GetSlotPositions(Xposition, Yposition);
        }

        public Vector2[] GetSlotPositions(int pX, int pY)
        {
            // Cells are listed column by column, so a 2x2 footprint at (1,0) gives (1,0), (1,1),
            // (2,0), (2,1).
            Vector2[] lPositions = new Vector2[SlotSize[0] * SlotSize[1]];
            int       lIndex     = 0;
            for (int i = 0; i <= SlotSize[0] - 1; i++)
            {
                for (int k = 0; k <= SlotSize[1] - 1; k++)
                {
                    lPositions[lIndex] = new Vector2(pX + i, pY + k);
                    lIndex++;
                }
            }
            return lPositions;
        }
    }
