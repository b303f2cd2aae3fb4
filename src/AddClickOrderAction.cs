/*
 * Appends this component's own GameObject to the referenced ClickOrderCheck's click sequence, then
 * finishes immediately.
 */
using UnityEngine;

public class AddClickOrderAction : NodeCompleteAction
{
    public ClickOrderCheck clickOrderCheck;

    
    public override string GetTypeName()
    {
        return "点击顺序/添加点击顺序";
    }

    public override void OnComplete()
    {
        clickOrderCheck.AddClick(gameObject);
        FinishActing = true;
    }
}
