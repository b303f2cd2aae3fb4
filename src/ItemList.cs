/*
 * Builds a paged grid of collection cells from the lines of a text asset, then sets each cell's
 * locked cover, picture and new badge from values saved with ES3. Each saved key is a prefix plus
 * the sprite index CQ returns for a list position, and isItem picks between the item and ending
 * prefix pairs. A stored 1 means unlocked, 2 means granted by a finished rewarded video in PlayAD,
 * and anything else means locked. Clicking a cell opens itemDetail through ShowItemDetail, which
 * fills it from that cell's tab-separated line and stops panel sliding until TrunOffDetailPanel
 * runs.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

//科学馆罩子解锁方式
public enum ItemNewWay
{
    new0,//ad
    new1//点击
}
//苗圃地图解锁方式
public enum MapNewWay
{
    new0,
    new1
}
public class ItemList : MonoBehaviour {


    /// <summary>
    /// Key prefixes for the unlock state and the seen state; these defaults only last until
    /// OnEnable picks the pair for isItem.
    /// </summary>
    private string itemSource = "itemislock";
    private string newItemData = "newItemislock";
    public bool isItem;
    //可点击的每页数量
    public int perPage = 20;
    public Vector2 cellSize = new Vector2(130, 130);
    public Vector2 spacing = new Vector2(20, 20);

    public Transform panel;
    //要从里面生成的txt
    public TextAsset itemsListTxt;
    public Transform itemsRoot;

    public Sprite itemBgSp;
    public Sprite lockedItemSp;
    public Sprite newLabelSp;
    public Sprite sideSp;

    public GameObject defPage;
    public Transform indexRoot;
    public Transform itemDetail;
    public Vector3 itemScale;
    public Vector2 maskSize;
    public Vector2 itemSize;

    public Vector2 labelPos;

    /// <summary>
    /// List position shown in the detail panel; PreItemClick, NextItemClick and PlayAD all act on
    /// it.
    /// </summary>
    private int nowItemId;
    [Inject] TalkingDataController tdc;
	// Use this for initialization
	void Awake () {
        // Awake runs before OnEnable, so this first CheckUpdate uses the default item prefixes,
        // and OnEnable then reruns it with the pair that isItem selects.
        string[] itemList = itemsListTxt.text.Split('\n');
        Init(itemList);
        CheckUpdate();
	}
    private void OnEnable()
    {
        if (isItem)
        {

            itemSource = "itemislock";
            newItemData = "newItemislock";
        }
        else
        {
            itemSource = "endislock";
            newItemData = "newendislock";
        }
        CheckUpdate();
    }

    void Init(string[] itemList)
    {
        int pageid = 0;
        int cellId = 0;
        // Only the first page starts active; CreatePage leaves every later page inactive.
        GameObject curPage = CreatePage(itemsRoot, pageid);
        curPage.SetActive(true);
        // Every split line gets a cell, including an empty last line if the text ends with a
        // newline.
        foreach (var item in itemList)
        {
            
            if (cellId == perPage)
            {
                cellId = 0;
                curPage = CreatePage(itemsRoot, ++pageid);
                // Each extra page adds one index marker, so with perPage 20 and 45 lines there are
                // pages of 20, 20 and 5 cells and two markers.
                GameObject.Instantiate(defPage,indexRoot,false);
            }
            // The cell's list index is cellId + perPage * pageid, e.g. cell 3 on page 2 is 43.
            CreateItem(curPage.transform, cellId++,pageid);
        }
    }

    GameObject CreateItem(Transform root, int id, int pageId)
    {
        // Builds one cell in this child order: mask (holding the hidden item image), locked, side,
        // label. Later siblings draw on top, and CheckUpdate finds the parts by these names.
        GameObject itemRoot = new GameObject("item" + id);
        itemRoot.transform.SetParent(root);
        itemRoot.transform.localScale = Vector3.one;
        itemRoot.AddComponent<Image>().sprite = itemBgSp;
        itemRoot.GetComponent<Image>().SetNativeSize();
        itemRoot.GetComponent<Image>().raycastTarget = false;

        GameObject maskGo = new GameObject("mask");
        maskGo.transform.SetParent(itemRoot.transform);
        maskGo.transform.localScale = Vector3.one;
        maskGo.SetActive(true);
        maskGo.AddComponent<Image>().sprite = itemBgSp;
        // The mask clips the item picture placed under it to maskSize.
        maskGo.AddComponent<Mask>();
        maskGo.GetComponent<RectTransform>().sizeDelta = maskSize;
        maskGo.GetComponent<Image>().raycastTarget = false;

        GameObject lockedGo = new GameObject("locked");
        lockedGo.transform.SetParent(itemRoot.transform);
        lockedGo.transform.localScale = Vector3.one;
        lockedGo.AddComponent<Image>().sprite = lockedItemSp;
        lockedGo.GetComponent<Image>().SetNativeSize();
        // The locked cover is the cell's only raycast target until the cell is unlocked, so it
        // takes clicks for a locked cell.
        Button btn = lockedGo.AddComponent<Button>();
        btn.onClick.AddListener(() =>
        {
            itemDetail.gameObject.SetActive(true);
            ShowItemDetail(id + perPage * pageId);
            // Opening a cell marks it seen by storing 1 under the seen prefix.
            ES3.Save(newItemData + GetItemIndex(id + perPage * pageId), 1);
        });
        lockedGo.SetActive(true);
        

        GameObject itemGo = new GameObject("item");
        itemGo.transform.SetParent(maskGo.transform);
        // Left empty and inactive; CheckUpdate adds its Image and Button once the cell is
        // unlocked.
        itemGo.SetActive(false);

        // The frame sits above the mask and cover but ignores raycasts, so clicks still reach the
        // cover.
        GameObject sideGo = new GameObject("side");
        sideGo.transform.SetParent(itemRoot.transform);
        sideGo.transform.localScale = Vector3.one;
        sideGo.AddComponent<Image>().sprite = sideSp;
        sideGo.transform.localPosition = Vector3.zero;
        sideGo.GetComponent<Image>().SetNativeSize();
        sideGo.GetComponent<Image>().raycastTarget = false;
        sideGo.SetActive(true);

        GameObject newLabel = new GameObject("label");
        newLabel.transform.SetParent(itemRoot.transform);
        newLabel.transform.localScale = Vector3.one;
        newLabel.AddComponent<Image>().sprite = newLabelSp;
        newLabel.transform.localPosition=labelPos;
        newLabel.GetComponent<Image>().SetNativeSize();
        newLabel.GetComponent<Image>().raycastTarget = false;
        // The new badge starts hidden; CheckUpdate decides whether to show it.
        newLabel.SetActive(false);
        return itemRoot;
    }

    /// <summary>
    /// Each page is a fixed 600×750 grid with 10 units of left and right padding; the grid places
    /// the cells using cellSize and spacing.
    /// </summary>
    GameObject CreatePage(Transform root, int id)
    {
        GameObject pageGo = new GameObject("page" + id);
        RectTransform rt = pageGo.AddComponent<RectTransform>();
        pageGo.transform.SetParent(root);
        pageGo.SetActive(false);
        pageGo.transform.localScale = Vector3.one;
        rt.sizeDelta = new Vector2(600, 750);
        GridLayoutGroup gridLayoutGroup = pageGo.AddComponent<GridLayoutGroup>();
        gridLayoutGroup.padding =new RectOffset(10,10,0,0);
        gridLayoutGroup.cellSize = cellSize;
        gridLayoutGroup.spacing = spacing;

        return pageGo;
    }

    void CheckUpdate()
    {
        // Walks the built pages and cells in order, so cell id on page pageId maps to list
        // position pageId * perPage + id.
        for (int pageId = 0; pageId < itemsRoot.childCount; pageId++)
        {
            Transform pageTe = itemsRoot.GetChild(pageId);
            for (int id = 0; id < pageTe.childCount; id++)
            {
                Transform itemTe = pageTe.GetChild(id);
                int itemId = pageId * perPage + id;
                // A missing key loads as -1, so a cell counts as unlocked only when exactly 1 is
                // stored.
                if(ES3.Load(itemSource + GetItemIndex(itemId), -1) == 1)
                {
                    GameObject itemGo = itemTe.Find("mask/item").gameObject;
                    // These checks stop a rerun from adding a second Image or Button to the same
                    // cell.
                    if (itemGo.GetComponent<Image>() == null)
                    {
                        itemGo.AddComponent<Image>();
                    }
                    if (itemGo.GetComponent<Button>() == null)
                    {
                        itemGo.AddComponent<Button>();
                    }
                    itemGo.GetComponent<Image>().sprite = GetCQSprite(itemId);
                    itemGo.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        itemDetail.gameObject.SetActive(true);
                        ShowItemDetail(itemId);
                        ES3.Save(newItemData + GetItemIndex(itemId), 1);
                    }
                    );
                    itemGo.SetActive(true);
                    itemTe.Find("locked").gameObject.SetActive(false);
                    // Item pictures are fitted into itemSize with their aspect kept, while endings
                    // use the sprite's native size scaled by itemScale.
                    if (isItem)
                    {
                        itemGo.GetComponent<RectTransform>().sizeDelta = itemSize;
                        itemGo.GetComponent<Image>().preserveAspect = true;
                        itemGo.transform.localScale = Vector3.one;
                    }
                    else
                    {
                        itemGo.GetComponent<Image>().SetNativeSize();
                        itemGo.transform.localScale = itemScale;
                    }
                    // A missing seen key loads as 1, so the badge shows only when 0 has been
                    // stored for this index.
                    if(ES3.Load(newItemData + GetItemIndex(itemId), 1) == 0)
                    {
                        itemTe.Find("label").gameObject.SetActive(true);
                    }
                    else
                    {
                        itemTe.Find("label").gameObject.SetActive(false);
                    }
                }
                else
                {
                    // Any state other than 1, including 2 from a rewarded video, keeps the cover
                    // on in the grid.
                    itemTe.Find("locked").gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Column 0 of the line fills the description and column 1 the unlocked text; state 2 shows
    /// column 2 with each '#' turned into a line break.
    /// </summary>
    void ShowItemDetail(int id)
    {
        nowItemId = id;
        // Sliding stays off while the detail is open; TrunOffDetailPanel turns it back on.
        panel.GetComponent<PanelController>().slideEnable = false;
        string[] itemDes;
        if (isItem)
        {
            itemDes = itemsListTxt.text.Split('\n')[id].Split('\t');
            if (ES3.Load(itemSource + GetItemIndex(id), -1) == 1)
            {
                itemDetail.Find("bg/mask/Item").GetComponent<Image>().sprite = GetCQSprite(id);
                itemDetail.Find("TextBG/Text").GetComponent<Text>().text = itemDes[1];
                itemDetail.Find("Desc/Text").GetComponent<Text>().text = itemDes[0];
                itemDetail.Find("ADBtn").gameObject.SetActive(false);
                itemDetail.Find("Desc").gameObject.SetActive(true);
                ES3.Save(newItemData + GetItemIndex(id), 1);
                // Hides this cell's new badge directly: with perPage 20, id 43 is child 3 of page
                // 2.
                itemsRoot.GetChild(id / perPage).GetChild(id % perPage).Find("label").gameObject.SetActive(false);
            }
            else if (ES3.Load(itemSource + GetItemIndex(id), -1) == 2)
            {
                itemDetail.Find("bg/mask/Item").GetComponent<Image>().sprite = lockedItemSp;
                itemDetail.Find("TextBG/Text").GetComponent<Text>().text = itemDes[2].Replace('#','\n');
                itemDetail.Find("Desc/Text").GetComponent<Text>().text = itemDes[0];
                itemDetail.Find("ADBtn").gameObject.SetActive(false);
                itemDetail.Find("Desc").gameObject.SetActive(true);
            }
            else
            {
                itemDetail.Find("bg/mask/Item").GetComponent<Image>().sprite = lockedItemSp;
                itemDetail.Find("TextBG/Text").GetComponent<Text>().text = "未解锁";
                itemDetail.Find("ADBtn").gameObject.SetActive(true);
                itemDetail.Find("Desc").gameObject.SetActive(false);
            }
        }
        else
        {
            itemDes = itemsListTxt.text.Split('\n')[id].Split('\t');
            // Endings load with a default of 0 rather than -1, but both defaults fall to the
            // locked branch.
            if (ES3.Load(itemSource + GetItemIndex(id),0) == 1)
            {
                itemDetail.Find("bg/mask/Item").GetComponent<Image>().sprite = GetCQSprite(id);
                itemDetail.Find("bg/mask/Item").transform.localScale = Vector3.one;
                itemDetail.Find("TextBG/Text").GetComponent<Text>().text = itemDes[1];
                itemDetail.Find("Desc/Text").GetComponent<Text>().text = itemDes[0];
                itemDetail.Find("ADBtn").gameObject.SetActive(false);
                itemDetail.Find("Desc").gameObject.SetActive(true);
                ES3.Save(newItemData + GetItemIndex(id), 1);
                itemsRoot.GetChild(id / perPage).GetChild(id % perPage).Find("label").gameObject.SetActive(false);
            }
            else if(ES3.Load(itemSource + GetItemIndex(id),0)==2)
            {
                itemDetail.Find("bg/mask/Item").GetComponent<Image>().sprite = lockedItemSp;
                // Endings that are not unlocked show the locked sprite at 1.2 scale; the unlocked
                // branch resets it to 1.
                itemDetail.Find("bg/mask/Item").transform.localScale =new Vector3(1.2f,1.2f,1f);
                Debug.Log(itemDes[2]);
                itemDetail.Find("TextBG/Text").GetComponent<Text>().text = itemDes[2].Replace('#', '\n');
                itemDetail.Find("Desc/Text").GetComponent<Text>().text = itemDes[0];
                itemDetail.Find("ADBtn").gameObject.SetActive(false);
                itemDetail.Find("Desc").gameObject.SetActive(true);
            }
            else
            {
                itemDetail.Find("bg/mask/Item").GetComponent<Image>().sprite = lockedItemSp;
                itemDetail.Find("bg/mask/Item").transform.localScale = new Vector3(1.2f, 1.2f, 1f);
                itemDetail.Find("TextBG/Text").GetComponent<Text>().text = "未解锁";
                itemDetail.Find("ADBtn").gameObject.SetActive(true);
                itemDetail.Find("Desc").gameObject.SetActive(false);
            }
        }

    }

    public void TrunOffDetailPanel()
    {
        // Undoes the slide lock that ShowItemDetail set and closes the detail panel.
        panel.GetComponent<PanelController>().slideEnable = true;
        itemDetail.gameObject.SetActive(false);
    }

    /// <summary>
    /// Chooses the item or ending sprite table by isItem, using CQ's mapping from list position to
    /// sprite index.
    /// </summary>
    Sprite GetCQSprite(int id)
    {
        if (isItem)
        {
            return CQ.instance.items[CQ.instance.GetItemIndexSpriteIndex(id)];
        }
        else
        {
            return CQ.instance.ends[CQ.instance.GetEndIndexSpriteIndex(id)];
        }
    }

    /// <summary>
    /// The same mapping builds every save key, so keys follow sprite indices rather than list
    /// positions.
    /// </summary>
    int GetItemIndex(int id)
    {
        if (isItem)
        {
            return CQ.instance.GetItemIndexSpriteIndex(id);
        }
        else
        {
            return CQ.instance.GetEndIndexSpriteIndex(id);
        }
    }

    public void PreItemClick()
    {
        // Stepping stops at the first list position.
        if(nowItemId > 0)
        {
            ShowItemDetail(nowItemId - 1);
        }
    }

    public void NextItemClick()
    {
        // The upper bound is the number of split lines, counted again on each call.
        if(nowItemId < itemsListTxt.text.Split('\n').Length - 1)
        {
            ShowItemDetail(nowItemId + 1);
        }
    }

    public void PlayAD(Transform ADPanel)
    {
        // With no video available it only shows an error message through GamePanelManager; both
        // branches close the ad panel.
        if(ASCSDKInterface.Instance.GetVideoFlag() == true)
        {
            // The callback reports the event and gives state 2 only on success, then clears itself
            // so later videos don't rerun it.
            ASCSDKInterface.Instance.OnVideoCallBack = delegate (CallBackStatus status)
            {
                if (status == CallBackStatus.SUCCESS)
                {
                    tdc.OnEvent("激励视频");
                    print("统计数据发送完成");
                    ES3.Save(itemSource + GetItemIndex(nowItemId), 2);
                    ShowItemDetail(nowItemId);
                }
                ASCSDKInterface.Instance.OnVideoCallBack = null;
            };
            ASCSDKInterface.Instance.ShowVideo();
            ADPanel.gameObject.SetActive(false);
        }
        else
        {
            GamePanelManager.instance.ShowMessage("广告加载失败，请检查网络");
            ADPanel.gameObject.SetActive(false);
        }
    }
}
