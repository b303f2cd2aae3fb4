/*
 * Redraws a level-select page each time it is enabled; its children map to levels start through
 * end. Progress comes from the saved nowlockLevel. Levels up to it are open, the one after it is
 * open as next, and later ones are greyed and locked. A level whose unlocked-ending list covers
 * its whole levelEnds line gets a clear badge. endLevel has its own branch. After each child,
 * CheckAllClear plays a one-time pop and CheckNewLevel sets the new-level label.
 */
using System;
using UnityEngine;
using Zenject;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Networking;

public class CQLevelUnLock : MonoBehaviour
{
    /// <summary>
    /// First level number on this page; child 0 is this level.
    /// </summary>
    public int start;
    /// <summary>
    /// Last level number on this page, inclusive.
    /// </summary>
    public int end;
    /// <summary>
    /// Highest level reached, loaded from the save on each enable.
    /// </summary>
    public int nowIndex;
    /// <summary>
    /// Level handled by its own branch: it opens at the same threshold as the others, but also gets
    /// the click flag and badge check.
    /// </summary>
    public int endLevel;
    public GameObject newLevelLabel;
    public Sprite clearlevelsprite;
    public Sprite clearlevelsprite_en;
    public Material UIGrayMate;
    Material UIDefaultMate;
    /// <summary>
    /// One entry per level, with endings separated by '|'; index with level-1.
    /// </summary>
    public string[] levelEnds;
    void Start()
    {
    }
    private void OnEnable()
    {
        levelEnds = Resources.Load<TextAsset>("levelEnds").text.Split('\n');

        // With the default 2 on a fresh save, levels 1 and 2 are open and level 3 is next.
        nowIndex = ES3.Load("nowlockLevel", 2);

        // Child i is level start+i. For example, start 11 and end 20 give ten children, with child
        // 0 as level 11. Each child needs a BG child, a lock child and a third child at index 2
        // that holds the badge.
        for (int i = 0; i < end - start + 1; i++)
        {
            // The child's own Image is made fully transparent; BG carries the visible colour.
            transform.GetChild(i).GetComponent<Image>().color = new Color(1,1,1,0);
            int index = start + i;

            if (index == endLevel)
            {
                // For example, with nowIndex 5 and endLevel 7, 7 > 6 keeps it locked; with
                // nowIndex 6 it opens.
                if (index > nowIndex + 1)
                {
                    transform.GetChild(i).Find("BG").GetComponent<Image>().color = new Color(0.4f, 0.4f, 0.4f, 1f);
                    transform.GetChild(i).Find("BG").GetComponent<Image>().material = UIGrayMate;
                    transform.GetChild(i).GetComponent<Button>().enabled = false;
                    transform.GetChild(i).GetChild(2).gameObject.SetActive(false);
                    transform.GetChild(i).Find("lock").gameObject.SetActive(true);
                }
                else
                {
                    print(index);
                    transform.GetChild(i).Find("BG").GetComponent<Image>().color = new Color(1, 1, 1, 1f);
                    transform.GetChild(i).Find("BG").GetComponent<Image>().material = UIDefaultMate;
                    transform.GetChild(i).GetComponent<Image>().raycastTarget = true;
                    transform.GetChild(i).GetComponent<Button>().enabled = true;
                    transform.GetChild(i).GetChild(2).gameObject.SetActive(false);
                    transform.GetChild(i).Find("lock").gameObject.SetActive(false);
                    Transform star = transform.GetChild(i).GetChild(2);
                    // The same "-1"-prefixed list that CQDie appends to; Length-1 below discounts
                    // the placeholder.
                    string unlock = ES3.Load<string>("unlocked" + index, "-1");
                    string[] unlockedEnds = unlock.Split(',');
                    string[] allEnd = levelEnds[index - 1].Split('|');


                    // Uses >= so the badge stays once earned. Example: "-1,1,2,3" gives 3 found,
                    // and "a|b|c" gives 3 endings, so the badge shows.
                    if (unlockedEnds.Length - 1 >= allEnd.Length)
                    {
                        star.gameObject.SetActive(true);
                        // The child count check stops repeated enables from adding more copies
                        // once three children exist.
                        if (star.childCount < 3)
                        {
                            // Built in code: zh is made first, then cloned for en and jp so the
                            // Image and transform setup carry over.
                            GameObject star_zh = new GameObject("zh");
                            star_zh.transform.SetParent(star);
                            star_zh.transform.localPosition = Vector3.zero;
                            star_zh.transform.localScale = Vector3.one;

                            star_zh.AddComponent<Image>();
                            star_zh.GetComponent<Image>().sprite = clearlevelsprite;
                            star_zh.GetComponent<Image>().SetNativeSize();

                            // Instantiate copies zh with its Image; the sprite is then swapped.
                            GameObject star_en = GameObject.Instantiate(star_zh);

                            star_en.transform.SetParent(star);
                            star_en.transform.localPosition = Vector3.zero;
                            star_en.transform.localScale = Vector3.one;
                            star_en.name = "en";
                            star_en.GetComponent<Image>().sprite = clearlevelsprite_en;
                            star_en.GetComponent<Image>().SetNativeSize();

                            GameObject star_jp = GameObject.Instantiate(star_zh);

                            star_jp.transform.SetParent(star);
                            star_jp.transform.localPosition = Vector3.zero;
                            star_jp.transform.localScale = Vector3.one;
                            star_jp.name = "jp";
                            star_jp.GetComponent<Image>().sprite = clearlevelsprite_en;
                            star_jp.GetComponent<Image>().SetNativeSize();
                        }
                    }
                }
            }
            else if (index > nowIndex + 1)
            {
                transform.GetChild(i).Find("BG").GetComponent<Image>().color = new Color(0.4f, 0.4f, 0.4f, 1f);
                transform.GetChild(i).Find("BG").GetComponent<Image>().material = UIGrayMate;
                transform.GetChild(i).GetComponent<Button>().enabled = false;
                transform.GetChild(i).GetChild(2).gameObject.SetActive(false);
                transform.GetChild(i).Find("lock").gameObject.SetActive(true);
            }
            else if (index == nowIndex+1)
            {
                transform.GetChild(i).Find("BG").GetComponent<Image>().color = new Color(1,1,1,1f);
                transform.GetChild(i).Find("BG").GetComponent<Image>().material = UIDefaultMate;
                transform.GetChild(i).GetComponent<Button>().enabled = true;
                transform.GetChild(i).GetChild(2).gameObject.SetActive(false);
                transform.GetChild(i).Find("lock").gameObject.SetActive(false);
            }
            
            else if(index <= nowIndex)
            {
                transform.GetChild(i).Find("BG").GetComponent<Image>().material = UIDefaultMate;
                // Two passes in a row take a level from locked to reached without the page showing it
                // as next, so it is opened here too.
                transform.GetChild(i).Find("BG").GetComponent<Image>().color = new Color(1,1,1,1);
                transform.GetChild(i).GetComponent<Button>().enabled = true;
                string unlock = ES3.Load<string>("unlocked" + index, "-1");
                string[] unlockedEnds = unlock.Split(',');
                // Discounts the "-1" placeholder, so "-1" alone counts 0.
                int unlockedCount = unlockedEnds.Length - 1;
                transform.GetChild(i).GetChild(2).gameObject.SetActive(false);
                // levelEnds must have a line for every level on the page, or this index fails.
                if (unlockedCount >= levelEnds[index - 1].Split('|').Length)
                {
                    transform.GetChild(i).Find("BG").GetComponent<Image>().color = new Color(1,1,1,1);

                    Transform star = transform.GetChild(i).GetChild(2);
                    star.gameObject.SetActive(true);
                    if (star.childCount < 3)
                    {
                        GameObject star_zh = new GameObject("zh");
                        star_zh.transform.SetParent(star);
                        star_zh.transform.localPosition = Vector3.zero;
                        star_zh.transform.localScale = Vector3.one;

                        star_zh.AddComponent<Image>();
                        star_zh.GetComponent<Image>().sprite = clearlevelsprite;
                        star_zh.GetComponent<Image>().SetNativeSize();

                        GameObject star_en = GameObject.Instantiate(star_zh);

                        star_en.transform.SetParent(star);
                        star_en.transform.localPosition = Vector3.zero;
                        star_en.transform.localScale = Vector3.one;
                        star_en.name = "en";
                        star_en.GetComponent<Image>().sprite = clearlevelsprite_en;
                        star_en.GetComponent<Image>().SetNativeSize();

                        GameObject star_jp = GameObject.Instantiate(star_zh);

                        star_jp.transform.SetParent(star);
                        star_jp.transform.localPosition = Vector3.zero;
                        star_jp.transform.localScale = Vector3.one;
                        star_jp.name = "jp";
                        star_jp.GetComponent<Image>().sprite = clearlevelsprite_en;
                        star_jp.GetComponent<Image>().SetNativeSize();
                    }
                }
                transform.GetChild(i).Find("lock").gameObject.SetActive(false);

            }

            // Both checks run for every child, whichever branch drew it.
            CheckAllClear(index);

            CheckNewLevel(index);
        }
    }

    /// <summary>
    /// Plays the clear pop once. CQDie saves clear{n}=1 when the last ending is found. This scales
    /// the badge holder from 2 to 1 over 0.7 s with DOTween, then saves 0 so the next visit skips
    /// it.
    /// </summary>
    private void CheckAllClear(int levelIndex)
    {
        if (ES3.Load<int>("clear" + levelIndex, -1) == 1)
        {
            // levelIndex - start maps the level back to its child.
            Transform star = transform.GetChild(levelIndex - start).GetChild(2);
            star.transform.localScale = Vector3.one * 2;
            star.DOScale(Vector3.one, 0.7f);
            ES3.Save("clear" + levelIndex, 0);
        }
    }
    /// <summary>
    /// NewLevels is a comma list of level numbers marked new, read as "1,2,3" when absent. The
    /// NewLevelLabel child is shown if levelIndex is listed and hidden otherwise.
    /// </summary>
    private void CheckNewLevel(int levelIndex)
    {
        string[] newLevels = ES3.Load<string>("NewLevels", "1,2,3").Split(',');
        bool isReset = true;
        foreach (var item in newLevels)
        {
            // Empty items, as from a leading or doubled comma, are skipped before parsing.
            if (item != "")
            {
                if (int.Parse(item) == levelIndex)
                {
                    isReset = false;
                    transform.GetChild(levelIndex - start).Find("NewLevelLabel").gameObject.SetActive(true);
                    break;
                }
            }
        }
        if (isReset)
        {
            transform.GetChild(levelIndex - start).Find("NewLevelLabel").gameObject.SetActive(false);
        }
    }

}
