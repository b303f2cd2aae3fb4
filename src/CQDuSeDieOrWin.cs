/*
 * Sets BagCon's shared duseDieOrWin flag to isOn when its node completes. While the flag is true,
 * CQDie and CQduseNode wait and poll until it is cleared.
 */
using UnityEngine;
using Zenject;

public class CQDuSeDieOrWin : NodeCompleteAction
{
    public bool isOn;

    public override string GetTypeName()
    {
        return "沙雕系/打开或关闭堵塞死亡胜利";
    }
    public override void OnComplete()
    {
        if (isOn)
        {
            BagCon.instance.duseDieOrWin = true;
        }
        else
        {
            BagCon.instance.duseDieOrWin = false;
        }
        FinishActing = true;
    }

}
