/*
 * Applies one playback command to every DOTweenAnimation on Go, then waits for the longest of them
 * before finishing.
 */
using System.Linq;
using System.Threading.Tasks;
using DG.Tweening;
using UnityEngine;

public class PlayDoTweenAnimationAction : NodeCompleteAction
{
    public GameObject Go;
    public Type PlayType;

    public async override void OnComplete()
    {
        var animations = Go.GetComponents<DOTweenAnimation>();
        foreach (var doTweenAnimation in animations)
        {
            switch (PlayType)
            {
                case Type.Forward:
                    // Rewinding first makes forward playback start from the beginning even if the
                    // tween already ran.
                    doTweenAnimation.DORewind();
                    doTweenAnimation.DOPlayForward();
                    break;
                case Type.Backword:
                    doTweenAnimation.DOPlayBackwards();

                    break;
                case Type.Reset:
                    doTweenAnimation.DORewind();
                    break;
                case Type.Restart:
                    doTweenAnimation.DORestart();
                    break;
                case Type.Kill:
                    doTweenAnimation.DOKill();
                    break;
            }
        }

        // Waits the largest delay plus duration, in milliseconds rounded up, for every play type
        // including Reset and Kill. Delays 0.5 and 0 with durations 1.2 and 1.0 give 1700 ms.
        await Task.Delay(
            Mathf.CeilToInt(animations.Max(n => n.delay + n.duration) * 1000));

        FinishActing = true;
    }

    public override string GetTypeName()
    {
        return "动画/播放Dotween动画";
    }

    public enum Type
    {
        Forward,
        Backword,
        Reset,
        Restart,
        Kill
    }
}
