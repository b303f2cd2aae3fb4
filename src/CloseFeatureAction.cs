/*
 * Closes the scene manager's current feature view and finishes only after that awaited call
 * completes.
 */
using UnityEngine;
using Zenject;

public class CloseFeatureAction : NodeCompleteAction
{
    [Inject] GameSceneManager _gsm;

    public override string GetTypeName()
    {
        return "特写/关闭当前特写";
    }

    public async override void OnComplete()
    {
        await _gsm.CloseCurrentFeature();
        FinishActing = true;
    }
}
