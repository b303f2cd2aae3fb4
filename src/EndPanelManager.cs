/*
 * Builds the endings gallery from a tab-separated text asset. Start keeps every line after the
 * header, clones one entry per line under root, and refreshes them. CheckUpdate runs on Start and
 * on every OnEnable; it shows the picture and new marker of each ending whose endislock key is 1.
 * Click shows a reached ending's description and clears its marker, or shows the hint for a locked
 * one.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class EndPanelManager : MonoBehaviour
{
    public TextAsset ts;
    public GameObject item;
    public int maxcount = 3;
    public List<string> miaoshuList = new List<string>();
    public Transform root;
    public Transform showRoot;
    public Transform tipRoot;
    public CQCheckNewItem cni;





    void Start()
    {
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
            // Each clone is named by its list position so Click can map it back to its line.
            GameObject cur = Instantiate(item, root);
            cur.name = i.ToString();
            cur.SetActive(true);
        }
    }
    void CheckUpdate()
    {
        // The loop is 1-based because the clones start after root's first child, so clone i-1 sits
        // at child i.
        for (int i = 1; i <= miaoshuList.Count; i++)
        {
            if (ES3.Load<int>("endislock" + CQ.instance.GetEndIndexSpriteIndex(i - 1), 0) == 1)
            {
                print(ES3.Load<int>("endislock" + CQ.instance.GetEndIndexSpriteIndex(i - 1), 0));
                root.GetChild(i).GetChild(0).gameObject.SetActive(true);
                root.GetChild(i).GetChild(1).gameObject.SetActive(true);
                root.GetChild(i).GetChild(1).GetComponent<Image>().sprite = CQ.instance.ends[CQ.instance.GetEndIndexSpriteIndex(i - 1)];
                // A newendislock of 0, as CQWin saves on first reach, shows the new marker (child
                // 2).
                if (ES3.Load<int>("newendislock" + CQ.instance.GetEndIndexSpriteIndex(i - 1), 0) == 0)
                {
                    root.GetChild(i).GetChild(2).gameObject.SetActive(true);
                }
                else
                {
                    root.GetChild(i).GetChild(2).gameObject.SetActive(false);
                }
            }
            else
            {
                print(ES3.Load<int>("endislock" + CQ.instance.GetEndIndexSpriteIndex(i - 1), 0));
                root.GetChild(i).GetChild(0).gameObject.SetActive(false);
                root.GetChild(i).GetChild(1).gameObject.SetActive(false);
                root.GetChild(i).GetChild(2).gameObject.SetActive(false);
            }

        }

    }




    public void Click(Transform tr)
    {
        // The clone's name is its line index; root child index+1 is the same clone.
        int index = int.Parse(tr.name);
        print(index);
        print(ES3.Load<int>("endislock" + CQ.instance.GetEndIndexSpriteIndex(index), 0));
        if (ES3.Load<int>("endislock" + CQ.instance.GetEndIndexSpriteIndex(index), 0) == 1)
        {
            showRoot.GetChild(0).GetChild(0).GetComponent<Image>().sprite = CQ.instance.ends[CQ.instance.GetEndIndexSpriteIndex(index)];
            // Column 1 of the tab-separated line holds the description shown for reached ends;
            // column 2 holds the hint shown for locked ones.
            showRoot.GetChild(0).GetChild(1).GetComponent<Text>().text = miaoshuList[index].Split('\t')[1];
            showRoot.gameObject.SetActive(true);
            // Saving 1 keeps the new marker hidden in later CheckUpdate calls as well.
            ES3.Save<int>("newendislock" + CQ.instance.GetEndIndexSpriteIndex(index), 1);
            root.GetChild(index + 1).GetChild(2).gameObject.SetActive(false);
        }
        else
        {
            tipRoot.GetChild(1).GetChild(0).GetComponent<Text>().text = "提示:\n" + miaoshuList[index].Split('\t')[2];
            tipRoot.gameObject.SetActive(true);
        }
        // cni.CheckNew runs after every click, whether the ending is reached or locked.
        cni.CheckNew();
    }
}
