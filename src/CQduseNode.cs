/*
 * Holds a node chain while BagCon's duseDieOrWin flag is set. When the flag is clear, it runs
 * ActionAfterFinish's completion check at once. Otherwise isOk makes Update poll each frame and
 * re-invoke OnComplete after StartDelay once the flag clears.
 */
using UnityEngine;
using Zenject;
using DG.Tweening;

public class CQduseNode : NodeCompleteAction
{
    bool isOk;
    public NodeController ActionAfterFinish;
    public override string GetTypeName()
    {
        return "沙雕系/堵塞后面的操作";
    }

    public override void OnComplete()
    {
        isOk = true;
        if (!BagCon.instance.duseDieOrWin)
        {
            isOk = false;
            ActionAfterFinish.CheckCompletion();
            FinishActing = true;
        }
        FinishActing = true;
    }
    private void Update()
    {
        if (isOk)
        {
            print("堵塞");
            if (!BagCon.instance.duseDieOrWin)
            {
                // Cleared before Invoke so one delayed call is scheduled, not one per frame.
                isOk = false;
                Invoke("OnComplete", StartDelay);
            }
        }
    }

}
