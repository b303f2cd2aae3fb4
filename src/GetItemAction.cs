/*
 * Gives one item through the injected inventory manager, passing getItemImage along with it, then
 * finishes in the same call.
 */
using UnityEngine;
using Zenject;

public class GetItemAction : NodeCompleteAction
{
    public ItemInfoBase item;
    public Transform getItemImage;
    [Inject] IInventoryManager _im;

    public override string GetTypeName()
    {
        return "道具相关/拾取道具";
    }

    public override void OnComplete()
    {
        _im.GetItem(item, getItemImage);

        FinishActing = true;
    }
}
