/*
 * Shows the hint slots for the current level. Start reads the ts asset and skips its first line,
 * so tips[n-1] holds level n's tab-separated fields. The first field of each line is skipped and
 * the rest are hints. UpdateNowLevelTip fills up to four root slots, hiding a slot's lock child
 * once that hint is bought. It greys any lock whose previous hint is still locked, so hints open
 * in order. lookAD opens the first locked hint whenever LookAD returns true.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using UnityEngine.Events;

public class CQTipPanelManager : MonoBehaviour
{
    public TextAsset ts;
    /// <summary>
    /// Filled in Start. If OnEnable runs before Start, this list is empty and no slots show; Start
    /// then fills it and redraws.
    /// </summary>
    public List<string> tips = new List<string>();
    /// <summary>
    /// Purchase keys are savekey + level + "_" + slot. For example, tipslevel3_1 is level 3's
    /// second hint, and 1 means bought.
    /// </summary>
    public string savekey = "tipslevel";
    [Inject]
    LevelManager lm;
    public Transform root;
    public Transform lookADPanel;
    public int nowIndex;
    public List<string> nowleveltips = new List<string>();
    public int nowtipsCount;
    void Awake()
    {
        
    }
    private void OnEnable()
    {
        
        nowIndex = lm.nowlevel;
        UpdateNowLevelTip();
    }
    /// <summary>
    /// Reruns Start, which adds the asset's lines to tips again and redraws.
    /// </summary>
    public void H()
    {
        Start();
    }
    void UpdateNowLevelTip()
    {
        nowleveltips = new List<string>();
        // root needs at least four children; all are hidden first so slots from a previous level
        // do not linger.
        for (int i = 0; i < 4; i++)
        {
            root.GetChild(i).gameObject.SetActive(false);
        }
        // A level with no line in tips shows no slots.
        if (nowIndex <= tips.Count)
        {
            string[] nowtips = tips[nowIndex - 1].Split('\t');
            // Example: "x\ta\tb" splits into three fields, giving two hints a and b.
            nowtipsCount = nowtips.Length-1;
            for (int j = 0; j < nowtipsCount; j++)
            {
                nowleveltips.Add("提示\n" + nowtips[j + 1]);
                root.GetChild(j).GetChild(0).GetComponent<Text>().text = "提示\n" + nowtips[j + 1];
                // A missing key loads as 0, which reads as locked here.
                if (ES3.Load<int>(savekey + nowIndex + "_" + j, 0) == 1)
                {
                    root.GetChild(j).GetChild(1).gameObject.SetActive(false);
                }
                else
                {
                    // Slot 0 is never greyed, so the first hint can always be bought.
                    if (j > 0)
                    {
                        if (ES3.Load<int>(savekey + nowIndex + "_" + (j - 1).ToString(), 0) == 0)
                        {
                            root.GetChild(j).GetChild(1).GetComponent<Image>().color = new Color(0.7f, 0.7f, 0.7f, 1);
                            root.GetChild(j).GetChild(1).GetComponent<Image>().raycastTarget = false;
                        }
                        else
                        {
                            root.GetChild(j).GetChild(1).GetComponent<Image>().color = new Color(1, 1, 1, 1);
                            root.GetChild(j).GetChild(1).GetComponent<Image>().raycastTarget = true;
                        }

                    }
                    root.GetChild(j).GetChild(1).gameObject.SetActive(true);
                   
                }
                root.GetChild(j).gameObject.SetActive(true);
            }
        }
    }
    void Start()
    {
        string[] alltips = ts.text.Split('\n');  
        if (alltips.Length > 1)
        {
            for (int i = 1; i < alltips.Length; i++)
            {
                tips.Add(alltips[i]);
            }
        }

        nowIndex = lm.nowlevel;
        UpdateNowLevelTip();
    }
    public void LookAdClick()
    {
        lookADPanel.gameObject.SetActive(true);
    }
    /// <summary>
    /// Example: if slot 0 is bought and slot 1 is not, tipslevel{n}_1 is saved as 1, and the redraw
    /// then frees slot 2's lock.
    /// </summary>
    public void lookAD()
    {
        for (int i = 0; i < nowtipsCount; i++)
        {
            if (ES3.Load<int>(savekey + nowIndex + "_" + i, 0) == 0)
            {
                // A false result stops the purchase before anything is saved.
                if (!LookAD())
                {
                    break;
                }
                ES3.Save(savekey + nowIndex + "_" + i, 1);
                root.GetChild(i).GetChild(1).gameObject.SetActive(false);
                // The redraw is needed so the following slot's lock changes from grey to
                // clickable.
                UpdateNowLevelTip();
                print(233);
                break;
            }
        }
    }
    public bool LookAD()
    {

        // Always returns true, so lookAD opens the next hint on every call.
        return true;
        
    }
}
