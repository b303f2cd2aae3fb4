/*
 * Clears the recorded click sequence on the referenced ClickOrderCheck and finishes immediately.
 */
using UnityEngine;

public class ClearClickOrderAction : NodeCompleteAction
{
    public ClickOrderCheck clickOrderCheck;
    
    public override string GetTypeName()
    {
        return "点击顺序/清除点击顺序";
    }

    public override void OnComplete()
    {
        clickOrderCheck.Clear();
        FinishActing = true;
    }
}
