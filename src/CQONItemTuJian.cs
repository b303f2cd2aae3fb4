/*
 * Marks item itemIndex as unlocked in the item catalogue by saving itemislock{itemIndex}=1 when
 * its node completes, without adding the item to the bag.
 */
using UnityEngine;
using Zenject;

public class CQONItemTuJian : NodeCompleteAction
{
    public int itemIndex;
    public override string GetTypeName()
    {
        return "沙雕系/解锁道具图鉴";
    }
    public override void OnComplete()
    {
        ES3.Save("itemislock" + itemIndex.ToString(), 1);
        FinishActing = true;
    }
}
