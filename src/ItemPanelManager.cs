/*
 * Builds the item gallery. Start stores the static instance, keeps every line after the header of
 * a tab-separated text asset, clones one entry per line under root, and refreshes them.
 * CheckUpdate runs on Start and on every OnEnable; it reveals each item whose itemislock key is 1
 * and makes only those entries clickable. Click shows the item's picture and description and hides
 * its new marker.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class ItemPanelManager : MonoBehaviour
{
    public TextAsset ts;
    public GameObject item;
    public int maxcount = 3;
    public List<string> miaoshuList = new List<string>();
    public Transform root;
    public Transform showRoot;
    public static ItemPanelManager instance;
    public CQCheckNewItem cni;





    void Start()
    {
        instance = this;
         string[] lines = ts.text.TrimEnd('\n').Split('\n');
        if (lines.Length > 1)
        {
            for (int i = 1; i < lines.Length; i++)
            {
                miaoshuList.Add(lines[i]);
            }
        }
        Init();
        CheckUpdate();
        
    }

    private void OnEnable()
    {
        CheckUpdate();
    }

    private void Init()
    {

        for (int i = 0; i < miaoshuList.Count; i++)
        {
            GameObject cur = Instantiate(item, root);
            cur.name = i.ToString();
            cur.SetActive(true);          
        }

    }
    void CheckUpdate()
    {
        // Clone i-1 sits at root child i, one past root's first child.
        for(int i=1;i<=miaoshuList.Count;i++)
        {
            if (ES3.Load<int>("itemislock" + CQ.instance.GetItemIndexSpriteIndex(i-1), 0)==1)
            {
                print(ES3.Load<int>("itemislock" + CQ.instance.GetItemIndexSpriteIndex(i - 1), 0));
                // Locked entries have raycastTarget off so they cannot be clicked; unlocked
                // entries turn it on.
                root.GetChild(i).GetComponent<Image>().raycastTarget = true;
                root.GetChild(i).GetChild(0).gameObject.SetActive(true);
                root.GetChild(i).GetChild(1).gameObject.SetActive(true);
                root.GetChild(i).GetChild(1).GetComponent<Image>().sprite = CQ.instance.items[CQ.instance.GetItemIndexSpriteIndex(i-1)];
                // A newItemislock of 0 shows the new marker, child 2.
                if (ES3.Load<int>("newItemislock" + CQ.instance.GetItemIndexSpriteIndex(i - 1),0) == 0)
                    {
                    root.GetChild(i).GetChild(2).gameObject.SetActive(true);
                }else
                {
                    root.GetChild(i).GetChild(2).gameObject.SetActive(false);
                }
            }else
            {
                print(ES3.Load<int>("itemislock" + CQ.instance.GetItemIndexSpriteIndex(i - 1), 0));
                root.GetChild(i).GetComponent<Image>().raycastTarget = false;
                root.GetChild(i).GetChild(0).gameObject.SetActive(false);
                root.GetChild(i).GetChild(1).gameObject.SetActive(false);
                root.GetChild(i).GetChild(2).gameObject.SetActive(false);
            }
            
        }
        
    }




    //打开道具详情界面，
    public void Click(Transform tr)
    {
        // The clone's name is its line index; column 1 of that tab-separated line is the
        // description.
        int index = int.Parse(tr.name);
        showRoot.GetChild(0).GetChild(0).GetComponent<Image>().sprite = CQ.instance.items[CQ.instance.GetItemIndexSpriteIndex(index)];
        showRoot.GetChild(0).GetChild(1).GetComponent<Text>().text = miaoshuList[int.Parse(tr.name)].Split('\t')[1];
        // Hides the new marker (child 2) of the same clone, root child index+1.
        root.GetChild(index+1).GetChild(2).gameObject.SetActive(false);
        showRoot.gameObject.SetActive(true);

        cni.CheckNew();
    }
}
