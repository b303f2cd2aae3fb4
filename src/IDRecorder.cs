/*
 * Asset holding a string ID, a uniqueness flag and a save slot number.
 */
using UnityEngine;

public class IDRecorder : ScriptableObject
{
    public string ID;
    public bool IsUnique;
    public int SaveSlotID;
}
