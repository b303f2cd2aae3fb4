/*
 * Keeps a game object's on/off state in the injected SQLHandler and mirrors it onto the object,
 * its PairGos (same state) and its AdverseGos (opposite state). Unique IDs store the state as
 * system data; others store it as temp data under the ID's save slot, and CheckActivation reads it
 * back from the same place.
 */
using System;
using UnityEngine;
using Zenject;

public class ActivationRecorder : MonoBehaviourWithID
{
    /// <summary>
    /// Used by CheckActivation when nothing has been stored yet for this ID.
    /// </summary>
    public bool DefaultActivation;
    public GameObject[] PairGos;
    public GameObject[] AdverseGos;

    [Inject]
    SQLHandler _sh;

    public virtual void CheckActivation()
    {
        var active = false;
        if (ID.IsUnique)
            active = _sh.GetSystemData<bool>(ID.ID, DefaultActivation);
        else
            active = _sh.GetTempData<bool>(ID.ID, DefaultActivation, ID.SaveSlotID);

        gameObject.SetActive(active);
        Array.ForEach(PairGos, n => n.SetActive(active));
        Array.ForEach(AdverseGos, n => n.SetActive(!active));
    }

    public virtual void SetActive(bool active)
    {
        if (ID.IsUnique)
            _sh.SetSystemData(ID.ID, active);
        else
            _sh.SetTempData(ID.ID, active, ID.SaveSlotID);

        gameObject.SetActive(active);
        Array.ForEach(PairGos, n => n.SetActive(active));
        Array.ForEach(AdverseGos, n => n.SetActive(!active));
    }
}
