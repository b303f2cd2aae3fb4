/*
 * Branches on target.activeSelf, which ignores whether its parents are active. An active target
 * runs ifFinish's completion check; an inactive one runs elseFinish's. An unassigned branch is
 * skipped, and the action finishes on both paths.
 */
using UnityEngine;
using Zenject;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Networking;

public class CQIFELSE : NodeCompleteAction {

    public GameObject target;
    public NodeController ifFinish;
    public NodeController elseFinish;

    public override string GetTypeName()
    {
        return "沙雕系/判断物体关闭If Else型操作";
    }

    public override void OnComplete()
    {
        if (target.activeSelf)
        {
            if(ifFinish != null)
            {
                ifFinish.CheckCompletion();
            }
        }
        else
        {
            if (elseFinish != null)
            {
                elseFinish.CheckCompletion();
            }
        }
        FinishActing = true;
    }
}
