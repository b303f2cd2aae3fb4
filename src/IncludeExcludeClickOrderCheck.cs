/*
 * Tests the clicks recorded by a linked ClickOrderCheck against name lists of objects that may or
 * must be clicked and objects that must not be.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

// 物体点击的完成检测预设
// 可以先把检测预设放在物体上作为组件，再把组件拖到节点下作为节点控制器的组件。这样的话，debug的时候可以单独去调试某个组件
// 也可以直接拖这个预设到物体上
// UI的话需要特殊处理
public class IncludeExcludeClickOrderCheck : MonoBehaviour, INodeCompletionCheck, INodeControllerComponent
{
    // 检测玩家点击顺序和存储的正确点击顺序是否一致
    public ClickOrderCheck clickOrderCheck;
    public List<GameObject> IncludeGos;
    public List<GameObject> ExcludeGos;
    public bool NeedIncludeAll;

    public bool Check()
    {
        var includes = IncludeGos.Select(n => n.name);
        var excludes = ExcludeGos.Select(n => n.name);

        // Passes in two ways: without NeedIncludeAll, when every clicked name is in IncludeGos and
        // none is in ExcludeGos; or, in either mode, when no excluded name was clicked and every
        // included name was. With include A,B and clicks A only, it passes unless NeedIncludeAll
        // is set, and with no clicks it passes without NeedIncludeAll.
        return (!NeedIncludeAll && clickOrderCheck.CurrentOrder.All(n => includes.Contains(n) && !excludes.Contains(n)) || excludes.All(n => !clickOrderCheck.CurrentOrder.Contains(n)) && includes.All(n => clickOrderCheck.CurrentOrder.Contains(n)));
    }

    public string GetTypeName()
    {
        return "点击顺序/物体点击顺序包含检测";
    }
}
