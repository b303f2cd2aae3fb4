/*
 * Removes each listed item through the injected inventory manager in array order, then finishes in
 * the same call.
 */
using System;
using UnityEngine;
using Zenject;

public class DeleteItemAction : NodeCompleteAction
{
    public ItemInfoBase[] items;

    [Inject] IInventoryManager _im;

    public override string GetTypeName()
    {
        return "道具相关/删除道具";
    }

    public override void OnComplete()
    {
        Array.ForEach(items, i => { _im.DeleteItem(i); });

        FinishActing = true;
    }
}
