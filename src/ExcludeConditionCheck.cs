/*
 * Passes only while none of the listed node controllers is complete; a controller with no checks
 * counts as complete, so listing one makes this check fail.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

// 物体点击的完成检测预设
// 可以先把检测预设放在物体上作为组件，再把组件拖到节点下作为节点控制器的组件。这样的话，debug的时候可以单独去调试某个组件
// 也可以直接拖这个预设到物体上
// UI的话需要特殊处理
public class ExcludeConditionCheck : MonoBehaviour, INodeCompletionCheck, INodeControllerComponent
{
    public List<NodeController> Controllers;

    public bool Check()
    {
        return Controllers.All(n => !n.IsComplete);
    }

    public string GetTypeName()
    {
        return "排除条件检测";
    }
}
