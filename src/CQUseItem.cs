/*
 * A 2D trigger zone that completes a node when the mouse is released while a matching bag item is
 * selected. OnTriggerEnter2D arms iscan, or with checkPage set only while the page index matches
 * usePageIndex. Update checks the selection on mouse-up and calls OnComplete. Leaving the trigger
 * disarms iscan one frame later through Up. OnComplete counts daishiyongcishu down and fires
 * ActionAfterFinish once it reaches zero, or SmallAfterFinish before that.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
public class CQUseItem : NodeCompleteAction,IPointerEnterHandler,IPointerExitHandler
{

    /// <summary>
    /// Set while a collider is inside the trigger; cleared after any mouse-up, after OnComplete,
    /// and one frame after exit.
    /// </summary>
    public bool iscan;
    public int itemIndex;
    public int itemIndex2;
    public int itemIndex3;
    public int itemIndex4;
    public int itemIndex5;
    public int itemIndex6;
    public int itemIndex7;
    public bool isXiaoHao = true;
    public bool checkPage;
    /// <summary>
    /// Uses left before ActionAfterFinish fires; each completion takes one, or two when the
    /// selected item is 22.
    /// </summary>
    public int daishiyongcishu=7;
    public int usePageIndex;
    public NodeController ActionAfterFinish;
    public NodeController SmallAfterFinish;
    public bool isQiangZhiUse;



    public override string GetTypeName()
    {
        return "沙雕系/使用物品";
    }



    public override void OnComplete()
    {
        if (isXiaoHao)
        {
            if (isQiangZhiUse)
            {
                // Item 22 costs an extra use and steps up the sibling counter text, so from the
                // default 7 it takes four completions (7, 5, 3, 1, -1) instead of seven.
                if(BagCon.instance.selectItem==22)
                {
                    daishiyongcishu--;
                    transform.parent.Find("Render/Text").GetComponent<SpriteText>().AddCnt();
                }
                daishiyongcishu--;
                // Forced use passes itemIndex to UseItem; the else branch passes 999 instead.
                BagCon.instance.UseItem(itemIndex);
            }
            else
            {
                if (BagCon.instance.selectItem == 22)
                {
                    daishiyongcishu--;
                    transform.parent.Find("Render/Text").GetComponent<SpriteText>().AddCnt();
                }
                daishiyongcishu--;
                BagCon.instance.UseItem(999);
            }
            
        }
        else
        {
            daishiyongcishu--;
        }
        // SmallAfterFinish is checked only when ActionAfterFinish is also set.
        if (ActionAfterFinish != null)
        {
            if (daishiyongcishu <= 0)
            {
                ActionAfterFinish.CheckCompletion();
            }
            else
            {
                if(SmallAfterFinish!=null)
                    SmallAfterFinish.CheckCompletion();
            }
        }
        iscan = false;
        FinishActing = true;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
    }

    public void OnPointerExit(PointerEventData eventData)
    {
    }

    /// <summary>
    /// Clearing iscan one frame late lets a mouse-up in the same frame the collider leaves still
    /// reach Update.
    /// </summary>
    public IEnumerator Up()
    {
        yield return 0;
        iscan = false;
    }

    private void Update()
    {
        if (iscan&&Input.GetMouseButtonUp(0))
        {
            print(BagCon.instance.selectItem);
            if ((BagCon.instance.selectItem == itemIndex) || (BagCon.instance.selectItem == itemIndex2) ||
            (BagCon.instance.selectItem == itemIndex3) ||
            (BagCon.instance.selectItem == itemIndex4) ||
            (BagCon.instance.selectItem == itemIndex5) ||
            (BagCon.instance.selectItem == itemIndex6) ||
            (BagCon.instance.selectItem == itemIndex7))
            {
                print("使用道具");
                OnComplete();
            }
            // Any mouse-up disarms the zone, whether or not the item matched, so the collider must
            // enter again to retry.
            iscan = false;
        }
    }
    private void OnTriggerExit2D(Collider2D col)
    {
        StartCoroutine(Up());
        print("退出使用范围");
    }
    private void OnTriggerEnter2D(Collider2D col)
    {
        // With checkPage set, entering arms the zone only while gmc.nowMoveIndex equals
        // usePageIndex.
        if (checkPage)
        {
            if (BagCon.instance.gmc.nowMoveIndex == usePageIndex)
            {
                print("进入使用范围");
                iscan = true;
            }
        }
        else
        {
            print("进入使用范围");
            iscan = true;
        }
    }



}
