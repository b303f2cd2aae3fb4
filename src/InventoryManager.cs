using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InventoryManager : IInventoryManager
{
    private List<ItemInfoBase> items = new List<ItemInfoBase>();

    public void GetItem(ItemInfoBase item, Transform t)
    {
        items.Add(item);
        t.GetComponent<Image>().sprite = item.ItemImage;
    }

    public void DeleteItem(ItemInfoBase item)
    {
        items.Remove(item);
    }

    // The item in hand is the last one picked up that is still held.
    public ItemInfoBase GetFocusItem()
    {
        return items.Count > 0 ? items[items.Count - 1] : null;
    }
}
