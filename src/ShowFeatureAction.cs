/*
 * Opens the given feature object through the scene manager and finishes only after that awaited
 * call completes.
 */
using UnityEngine;
using Zenject;

public class ShowFeatureAction : NodeCompleteAction
{
    [Inject] GameSceneManager _gsm;


    public GameObject feature;

    public override string GetTypeName()
    {
        return "特写/打开特写";
    }

    public async override void OnComplete()
    {
        await _gsm.ShowFeature(feature);
        FinishActing = true;
    }
}
