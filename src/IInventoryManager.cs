/*
 * Contract for held items: GetItem adds one and shows its image on a transform, DeleteItem removes
 * it, GetFocusItem gives the item in hand.
 */
using UnityEngine;

public interface IInventoryManager
{
    void GetItem(ItemInfoBase item, Transform t);
    void DeleteItem(ItemInfoBase item);
    ItemInfoBase GetFocusItem();
}
