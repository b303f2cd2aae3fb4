/*
 * Runs the first step whose checkpoints are not all complete and waits for its controller to
 * finish. Once every step is complete, it runs AllCompleteAction instead.
 */
using System;
using System.Collections.Generic;
using UniRx;
using System.Linq;
using UnityEngine;

public class StepAction : NodeCompleteAction
{
    public List<Step> Steps;

    public NodeController AllCompleteAction;

    public override string GetTypeName()
    {
        return "根据检测点进行步骤操作";
    }

    public override async void OnComplete()
    {
        // A step with no checkpoints counts as complete, since All is true on an empty list.
        var steps = Steps.Where(n => !n.FinishCheckPoints.All(m => m.IsComplete)).ToList();
        if (steps.Count > 0)
            await steps[0].Action.GetObservable();
        else
            await AllCompleteAction.GetObservable();
        FinishActing = true;
    }

    [Serializable]
    public class Step
    {
        public NodeController Action;
        public List<Checkpoint> FinishCheckPoints;
    }
}
