/*
 * Shows the listed objects for InactiveDelay milliseconds, then hides them again and finishes.
 */
using System.Threading.Tasks;
using UnityEngine;

public class TempActiveAction : NodeCompleteAction
{
    public int InactiveDelay;
    public GameObject[] gos;

    public override string GetTypeName()
    {
        return "物体操作/临时激活物体";
    }

    public async override void OnComplete()
    {
        // A null array finishes at once with no change.
        if (gos == null)
        {
            FinishActing = true;
            return;
        }

        for (int i = 0; i < gos.Length; i++)
        {
            // Destroyed or empty slots are skipped in both passes.
            if (gos[i])
                gos[i].SetActive(true);
        }

        await Task.Delay(InactiveDelay);
        for (int i = 0; i < gos.Length; i++)
        {
            if (gos[i])
                gos[i].SetActive(false);
        }

        FinishActing = true;
    }
}
