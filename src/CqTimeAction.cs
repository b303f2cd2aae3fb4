/*
 * Starts a countdown when its node completes. Once time seconds of frame time have passed, it runs
 * ActionAfterFinish's completion check.
 */
using UnityEngine;
using DG.Tweening;
using UniRx;

public class CqTimeAction : NodeCompleteAction
{
    public float time;
    bool isStart;
    public NodeController ActionAfterFinish;

    public override string GetTypeName()
    {
        return "沙雕系/计时型事件";
    }

    public override void OnComplete()
    {
        isStart = true;
        FinishActing = true;
    }
    private void Update()
    {
        if (isStart)
        {
            // The field itself is counted down, so a second start begins at zero or below and
            // fires on the next frame.
            time -= Time.deltaTime;
            if(time<= 0)
            {
                // Stopping first makes the follow-up run only once per start.
                isStart = false;
                if (ActionAfterFinish != null)
                {
                    ActionAfterFinish.CheckCompletion();
                }
            }
        }

    }

}
