/*
 * Checks that the clicks so far are a correct prefix of the linked ClickOrderCheck's order: with
 * CorrectOrder A,B,C, clicks A,B pass, A,C fail, no clicks pass, and a fourth click fails.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

// 物体点击的完成检测预设
// 可以先把检测预设放在物体上作为组件，再把组件拖到节点下作为节点控制器的组件。这样的话，debug的时候可以单独去调试某个组件
// 也可以直接拖这个预设到物体上
// UI的话需要特殊处理
public class FollowClickOrderCheck : MonoBehaviour, INodeCompletionCheck, INodeControllerComponent
{
    // 检测玩家点击顺序和存储的正确点击顺序是否一致
    public ClickOrderCheck clickOrderCheck;

    public bool Check()
    {
        return clickOrderCheck.CurrentOrder.SequenceEqual(clickOrderCheck.CorrectOrder.Select(n => n.name).Take(clickOrderCheck.CurrentOrder.Count));
    }

    public string GetTypeName()
    {
        return "点击顺序/物体点击顺序中途检测";
    }
}
