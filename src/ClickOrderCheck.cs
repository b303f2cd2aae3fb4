/*
 * Records the names of clicked objects and passes when that record equals the names in
 * CorrectOrder, in order; other checks read CurrentOrder, which hands out a copy of the record.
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
[DisallowMultipleComponent]
public class ClickOrderCheck : MonoBehaviour, INodeCompletionCheck, INodeControllerComponent
{
    // 检测玩家点击顺序和存储的正确点击顺序是否一致
    [Header("根据名字判断，勿重名")]
    public List<GameObject> CorrectOrder;
    public int MaxCount; // 填写0则为无限
    List<string> currentOrder = new List<string>();
    public List<string> CurrentOrder => currentOrder.ToList();

    public void AddClick(GameObject go)
    {
        currentOrder.Add(go.name);
        // Acts as a sliding window: with MaxCount 3, a fourth click drops the oldest name so only
        // the last three remain, while 0 keeps every click.
        if (MaxCount != 0 && MaxCount < currentOrder.Count)
        {
            currentOrder.RemoveAt(0);
        }
    }

    public void Clear()
    {
        currentOrder.Clear();
    }

    public bool Check()
    {
        // Extra or missing clicks fail, so clicks A,B against A,B,C do not pass.
        return currentOrder.SequenceEqual(CorrectOrder.Select(n => n.name));
    }

    public string GetTypeName()
    {
        return "点击顺序/物体点击顺序检测";
    }
}
