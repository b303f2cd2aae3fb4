/*
 * Disables every Animator in hideAni, then enables every one in showAni, when its node completes.
 * Null arrays are skipped. An Animator listed in both ends up enabled because the show loop runs
 * second.
 */
using UnityEngine;
using UniRx;
using Zenject;
using DG.Tweening;

public class CQHideComponet : NodeCompleteAction
{
    public Animator[] hideAni;
    public Animator[] showAni;
    public override string GetTypeName()
    {
        return "沙雕系/关闭或开启组件";
    }
    public override void OnComplete()
    {
        if (hideAni != null)
        {
            for (int i = 0; i < hideAni.Length; i++)
            {
                hideAni[i].enabled = false;
            }
        }


        if (showAni != null)
        {
            for (int i = 0; i < showAni.Length; i++)
            {
                showAni[i].enabled = true;
            }
        }
        FinishActing = true;
    }
}
