/*
 * Hides every listed object, waits InactiveDelay milliseconds, then shows them again before
 * finishing; the array and its entries must be non-null.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;

public class TempDisableAction : NodeCompleteAction
{
    public int InactiveDelay;
    public GameObject[] gos;

    public override string GetTypeName()
    {
        return "物体操作/临时隐藏物体";
    }

    public async override void OnComplete()
    {
        Array.ForEach(gos, n => { n.SetActive(false); });
        await Task.Delay(InactiveDelay);
        Array.ForEach(gos, n => { n.SetActive(true); });

        FinishActing = true;
    }
}
