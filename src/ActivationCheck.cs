/*
 * Completion check that passes only when every ActiveGo object is activeSelf and every InactiveGo
 * object is not. The state of parent objects is ignored.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ActivationCheck : MonoBehaviour, INodeCompletionCheck, INodeControllerComponent
{
    public List<GameObject> ActiveGo;
    public List<GameObject> InactiveGo;

    
    public bool Check()
    {
        // Empty lists pass trivially.
        if (ActiveGo.All(n => n.activeSelf))
            return InactiveGo.All(n => !n.activeSelf);

        return false;
    }

    public string GetTypeName()
    {
        return "检测物体状态";
    }
}
