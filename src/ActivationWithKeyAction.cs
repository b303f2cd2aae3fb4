/*
 * Records activation flags by ID in the injected SQL store instead of touching objects, then has
 * the scene manager reapply activation from that data.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class ActivationWithKeyAction : NodeCompleteAction
{
    [Inject] SQLHandler _sh;
    [Inject] GameSceneManager _gsm;

    public List<IDRecorder> ActiveIds;
    public List<IDRecorder> DeactiveIds;

    public override string GetTypeName()
    {
        return "物体操作/使用ID激活或隐藏物体";
    }

    public override void OnComplete()
    {
        foreach (var activeId in ActiveIds)
        {
            // Unique IDs go to system data; the others go to temporary data under their own save
            // slot.
            if (activeId.IsUnique)
                _sh.SetSystemData(activeId.ID, true);
            else
                _sh.SetTempData(activeId.ID, true, activeId.SaveSlotID);
        }

        foreach (var deactiveId in DeactiveIds)
        {
            if (deactiveId.IsUnique)
                _sh.SetSystemData(deactiveId.ID, false);
            else
                _sh.SetTempData(deactiveId.ID, false, deactiveId.SaveSlotID);
        }
        // Runs once, after both loops, so an ID in both lists is stored false before activation is
        // reapplied.
        _gsm.ReSetActivation();
        FinishActing = true;
    }
}
