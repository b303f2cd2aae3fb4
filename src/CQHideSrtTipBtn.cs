/*
 * Calls GameSceneManager.HideSetTipBtn when its node completes, then marks the action finished.
 */
using UnityEngine;
using Zenject;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Networking;

public class CQHideSrtTipBtn : NodeCompleteAction
{
    [Inject]
    GameSceneManager gsm;
    public override string GetTypeName()
    {
        return "沙雕系/关闭设置攻略按钮";
    }

    public override void OnComplete()
    {
        gsm.HideSetTipBtn();
        FinishActing = true;
    }
}
