/*
 * Passes when the inventory manager has a focused item and, if Item is set, that focused item
 * equals Item; with no focused item it fails even when Item is null.
 */
using UnityEngine;
using Zenject;

// 物体点击的完成检测预设
// 可以先把检测预设放在物体上作为组件，再把组件拖到节点下作为节点控制器的组件。这样的话，debug的时候可以单独去调试某个组件
// 也可以直接拖这个预设到物体上
// UI的话需要特殊处理
public class FocusItemCheck : MonoBehaviour, INodeCompletionCheck, INodeControllerComponent
{
    [Inject]
    IInventoryManager _im;

    public ItemInfoBase Item; //启用该检测的道具，null为全部道具

    public bool Check()
    {
        if (_im.GetFocusItem() == null)
            return false;
        if (Item == null)
            return true;
        return _im.GetFocusItem() == Item;
    }

    public string GetTypeName()
    {
        return "道具相关/选中道具检测";
    }
}
