    /// <summary>
    /// One grid cell with fixed coordinates and an occupied flag; AddItem marks it taken and
    /// RemoveItem frees it, with no count of items.
    /// </summary>
    public class InventorySlot
    {
        public bool IsEmpty { get; private set; } = true;
        public int  XPosition;
        public int  YPosition;

        public InventorySlot(int pX, int pY)
        {
            XPosition = pX;
            YPosition = pY;
        }

        public void AddItem()
        {
            if (IsEmpty)
            {
                IsEmpty = false;
            }
        }

        public void RemoveItem()
        {
            IsEmpty = true;
        }

    }
