/*
 * Flips on at each completion, then runs the follow-up for the new state: on checks onAfterFinish
 * and off checks offAfterFinish. Starting from false, the first completion takes the on branch.
 * Unassigned follow-ups are skipped.
 */
using UnityEngine;
using Zenject;

public class CQONOFF : NodeCompleteAction
{
    public bool on;
    public NodeController onAfterFinish;
    public NodeController offAfterFinish;
    public override string GetTypeName()
    {
        return "沙雕系/开关型事件";
    }
    public override void OnComplete()
    {

        on = !on;
        if (!on)
        {
            if(offAfterFinish != null)
            {
                offAfterFinish.CheckCompletion();
            }
        }
        else
        {
            if(onAfterFinish != null)
            {
                onAfterFinish.CheckCompletion();
            }
            
        }
        FinishActing = true;
    }


}
