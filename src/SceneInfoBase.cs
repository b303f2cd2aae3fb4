/*
 * Abstract asset base holding one GameObject reference.
 */
using UnityEngine;

public abstract class SceneInfoBase : ScriptableObject
{
    public GameObject SceneGo;
}
