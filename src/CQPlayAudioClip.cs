/*
 * Plays ac through the shared SoundController when its node completes, then marks the action
 * finished.
 */
using UnityEngine;
using Zenject;

using DG.Tweening;
public class CQPlayAudioClip : NodeCompleteAction
{
    public AudioClip ac;
    AudioSource a;
    void Awake()
    {
    }
    public override string GetTypeName()
    {
        return "沙雕系/播放声音";
    }
    public override void OnComplete()
    {


        SoundController.instance.PlaySoundEffect(ac,false,1);
        FinishActing = true;
    }
}
