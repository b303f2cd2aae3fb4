/*
 * Moves target to pos in its parent's local space when its node completes, then marks the action
 * finished.
 */
using UnityEngine;
using Zenject;

public class CQSetPos : NodeCompleteAction
{
    public Transform target;
    public Vector3 pos;
    public override string GetTypeName()
    {
        return "沙雕系/设置物体位置";
    }
    public override void OnComplete()
    {
        target.localPosition = pos;
        FinishActing = true;
    }
}
