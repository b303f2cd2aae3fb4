/*
 * Fires the animator trigger named triname on ani when its node completes, then marks the action
 * finished.
 */
using UnityEngine;

public class CQplayTriAni : NodeCompleteAction
{
    public Animator ani;
    public string triname;
    public override string GetTypeName()
    {
        return "沙雕系/播放AniTri动画";
    }
    public override void OnComplete()
    {
        ani.SetTrigger(triname);
        FinishActing = true;
    }
}
