/*
 * A node action that only marks itself finished when completed.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class HHH : NodeCompleteAction
{
    public override string GetTypeName()
    {
        return "沙雕系/tjia";
    }

    public override void OnComplete()
    {
        FinishActing = true;
    
    }






}
