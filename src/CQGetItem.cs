/*
 * Gives item itemIndex when its node completes. It marks the item in the catalogue, flags it as
 * new unless the flag is already 1, and adds it to BagCon's bag. A normal item can be taken only
 * once and its Image then stops catching clicks. A super item can be taken again on every
 * completion. The pickup sound plays each time, including repeats.
 */
using UnityEngine;
using Zenject;
using UnityEngine.UI;
using DG.Tweening;
using UniRx;

public class CQGetItem : NodeCompleteAction
{
    public int itemIndex;
    public int compoundItemIndex;
    public bool isCompound;
    public int[] compoundItems;
    public int tujianIndex;
    /// <summary>
    /// Set after the first pickup of a normal item; it stays false for a super item.
    /// </summary>
    public bool isGet;


    [Inject]
    GameSceneManager gsm;
    public bool thisIsSuperItem;

    public override string GetTypeName()
    {
        return "沙雕系/得到物品";
    }
    public override void OnComplete()
    {

        if (!isGet)
        {

            ES3.Save<int>("itemislock" + itemIndex.ToString(), 1);
            // A stored 1 is kept; any other value, including a missing key read as -1, becomes 0.
            if (ES3.Load<int>("newItemislock" + itemIndex.ToString(), -1) != 1)
            {
                ES3.Save<int>("newItemislock" + itemIndex.ToString(), 0);
            }
            BagCon.instance.GetItem(itemIndex);
            if (!thisIsSuperItem)
            {
                isGet = true;
            }
            // GetComponent is checked for null because the object may have no Image.
            if (GetComponent<Image>() != null && !thisIsSuperItem)
            {
                GetComponent<Image>().raycastTarget = false;
            }
            
        }
        SoundController.instance.PlaySoundEffect(SoundController.instance.acs[1],false, 1);

        FinishActing = true;
    }
}
