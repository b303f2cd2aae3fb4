/*
 * Base for components that carry an IDRecorder asset in ID.
 */
using UnityEngine;

public class MonoBehaviourWithID : MonoBehaviour
{
    public IDRecorder ID;
}
