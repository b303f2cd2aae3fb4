/*
 * Turns listed scene objects on and off when a node completes. Each change goes through the
 * object's ActivationRecorder when it has one, unless IgnoreActivationRecorder is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActivationAction : NodeCompleteAction
{
    public bool IgnoreActivationRecorder;

    public List<GameObject> ActivateGos = new List<GameObject>();
    public List<GameObject> DeactivateGos = new List<GameObject>();

    public override string GetTypeName()
    {
        return "物体操作/激活或隐藏物体";
    }

    public override void OnComplete()
    {
        foreach (var go in ActivateGos)
        {
            // Activation runs before deactivation, so an object in both lists ends inactive.
            if (go.GetComponent<ActivationRecorder>() && !IgnoreActivationRecorder)
                go.GetComponent<ActivationRecorder>().SetActive(true);
            else
                go.SetActive(true);
        }

        foreach (var go in DeactivateGos)
        {
            if (go.GetComponent<ActivationRecorder>() && !IgnoreActivationRecorder)
                go.GetComponent<ActivationRecorder>().SetActive(false);
            else
                go.SetActive(false);
        }

        // Set synchronously, so the base observable completes without waiting a frame.
        FinishActing = true;
    }
}
