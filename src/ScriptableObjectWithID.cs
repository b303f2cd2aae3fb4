/*
 * Base for ScriptableObject assets that carry an IDRecorder in ID.
 */
using UnityEngine;

public class ScriptableObjectWithID : ScriptableObject
{
    public IDRecorder ID;
}
