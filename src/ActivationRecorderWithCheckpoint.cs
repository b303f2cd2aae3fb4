/*
 * Drives the same pair and adverse toggling from a checkpoint instead of storage: CheckActivation
 * shows the object when the checkpoint is complete (or incomplete with Invert), and SetActive only
 * toggles objects without saving anything.
 */
using System;
using UnityEngine;
using Zenject;

public class ActivationRecorderWithCheckpoint : ActivationRecorder
{
    public Checkpoint checkpoint;
    public bool Invert;

    public override void CheckActivation()
    {
        gameObject.SetActive(Invert ? !checkpoint.IsComplete : checkpoint.IsComplete);
        // Pairs copy activeSelf, which the line above has just set.
        Array.ForEach(PairGos, n => n.SetActive(gameObject.activeSelf));
        Array.ForEach(AdverseGos, n => n.SetActive(!gameObject.activeSelf));
    }

    public override void SetActive(bool active)
    {
        gameObject.SetActive(active);
        Array.ForEach(PairGos, n => n.SetActive(active));
        Array.ForEach(AdverseGos, n => n.SetActive(!active));
    }
}
