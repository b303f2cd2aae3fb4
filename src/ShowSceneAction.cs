/*
 * Asks the level manager to load level number Level and finishes immediately, without awaiting the
 * load.
 */
using UnityEngine;
using Zenject;

public class ShowSceneAction : NodeCompleteAction
{
    [Inject] LevelManager _lm;

    public int Level;

    public override string GetTypeName()
    {
        return "场景/进入场景";
    }

    public override void OnComplete()
    {
        _lm.LoadLevel(Level);
        FinishActing = true;
    }
}
