/*
 * Completion check over a list of checkpoints that passes when every checkpoint is complete, or,
 * with 检测未完成 set, when at least one is still incomplete.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

// 物体点击的完成检测预设
// 可以先把检测预设放在物体上作为组件，再把组件拖到节点下作为节点控制器的组件。这样的话，debug的时候可以单独去调试某个组件
// 也可以直接拖这个预设到物体上
// UI的话需要特殊处理
public class CheckpointCheck : MonoBehaviour, INodeCompletionCheck, INodeControllerComponent
{
    public List<Checkpoint> checkpoints;
    public bool 检测未完成;

    public bool Check()
    {
        if (!检测未完成)
            return checkpoints.All(n => n.IsComplete);

        return checkpoints.Any(n => !n.IsComplete);
    }

    public string GetTypeName()
    {
        return "检查点完成检测";
    }
}
