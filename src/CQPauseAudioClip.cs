/*
 * Stops the sound effect ac through the shared SoundController when its node completes, then marks
 * the action finished.
 */
using UnityEngine;
using UniRx;
using Zenject;
using DG.Tweening;

public class CQPauseAudioClip : NodeCompleteAction
{
    public AudioClip ac;
    AudioSource a;
    void Awake()
    {
    }
    public override string GetTypeName()
    {
        return "沙雕系/停止播放声音";
    }
    public override void OnComplete()
    {
        SoundController.instance.StopPlayingSoundEffect(ac,0);
        FinishActing = true;
    }
}
