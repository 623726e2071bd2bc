/*
 * Exposes a character's item list and lets callers subscribe or unsubscribe paired add and remove
 * callbacks; the add callback also gets an int with the item.
 */
using System;
using System.Collections.Generic;

public interface ICharacterWithInventory
{
    List<InventoryItem> InventoryItems { get; }
    void AddListenerToInventory(Action<BaseItem, int> pAddAction, Action<BaseItem> pRemoveAction);
    void RemoveListenerToInventory(Action<BaseItem, int> pAddAction, Action<BaseItem> pRemoveAction);
}
