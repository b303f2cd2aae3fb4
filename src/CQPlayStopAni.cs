/*
 * Freezes or resumes ani by setting its playback speed: 1 when on is true, 0 otherwise. The
 * animator's current state and time stay where they are.
 */
using UnityEngine;

public class CQPlayStopAni : NodeCompleteAction
{
    public bool on;
    public Animator ani;
    public override string GetTypeName()
    {
        return "沙雕系/暂停或播放动画";
    }
    public override void OnComplete()
    {
        if (on)
        {
            ani.speed = 1;
        }
        else
        {
            ani.speed = 0;
        }
        FinishActing = true;
    }

}
