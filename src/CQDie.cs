/*
 * Ends a level in failure when its node completes. Unless BagCon's duseDieOrWin flag is set, it
 * records ending tujianIndex as found and appends it to the level's comma list of unlocked
 * endings. It flags the level clear once every ending on its levelEnds line is found, adds the
 * play time to the level's minute total, and hands off to GameSceneManager.Die. While the flag is
 * set, isOk stays true and Update retries later. The settings and tip buttons stop taking clicks
 * first, on both paths.
 */
using System;
using UnityEngine;
using Zenject;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Networking;

public class CQDie : NodeCompleteAction
{
    [Inject]
    SQLHandler _sh;
    [Inject]
    GameSceneManager gsm;
    [Inject]
    LevelManager lm;
    [Inject]
    TalkingDataController tdc;

    bool isOk;
    /// <summary>
    /// Index of the ending this failure unlocks; it is written into the per-level list and passed
    /// to gsm.Die.
    /// </summary>
    public int tujianIndex;
    public override string GetTypeName()
    {
        return "沙雕系/失败";
    }

    public override void OnComplete()
    {
        BlockInteractive();
        isOk = true;
        BagCon.instance.isCon = false;
        if (!BagCon.instance.duseDieOrWin)
        {

            SoundController.instance.PlaySoundEffect(SoundController.instance.acs[3],false,1);
            ES3.Save("endislock" + tujianIndex, 1);
            // The stored list starts with the placeholder "-1", so "-1,3,5" holds two endings.
            // Each entry must parse as an int.
            string unlock = ES3.Load<string>("unlocked" + lm.nowlevel, "-1");
            string[] unlockedEnds = unlock.Split(',');
            bool canAdd = true;
            foreach (string unlockedEnd in unlockedEnds)
            {
                if(int.Parse(unlockedEnd) == tujianIndex)
                {
                    canAdd = false;
                    break;
                }
            }
            if (canAdd)
            {
                // The append reloads the stored string rather than reusing unlock; both hold the
                // same value at this point.
                ES3.Save("unlocked" + lm.nowlevel, ES3.Load<string>("unlocked" + lm.nowlevel, "-1") + "," + tujianIndex);
                string[] updatedEnds = ES3.Load<string>("unlocked" + lm.nowlevel).Split(',');
                // Each line of the levelEnds resource lists one level's endings separated by '|'.
                // nowlevel is 1-based, hence the -1.
                string[] allends = Resources.Load<TextAsset>("levelEnds").text.Split('\n')[lm.nowlevel - 1].Split('|');
                // Length-1 discounts the "-1" placeholder. Example: "-1,2,4,7" gives 3 endings,
                // and a line "a|b|c" has 3, so clear is set. Equality makes this fire only on the
                // addition that completes the set.
                if(updatedEnds.Length-1 == allends.Length)
                {
                    ES3.Save("clear" + lm.nowlevel, 1);
                }
                // Runs only on the first find of this ending, so a repeat death does not touch the
                // flag again.
                ES3.Save("newendislock" + tujianIndex, 0);
            }

            isOk = false;
            print("失败");
            //时间统计 

            int totalMinutes = ES3.Load<int>("level" + lm.nowlevel + "TotalMinutes", 0);       
               
            // LevelManager.LoadLevel saved the level's Start key. Part minutes round up, so 0.2
            // minutes counts as 1.
            TimeSpan playTime = DateTime.Now - DateTime.Parse(ES3.Load<string>("level" + lm.nowlevel + "Start"));
            totalMinutes += Mathf.CeilToInt((float)playTime.TotalMinutes);

            ES3.Save("level" + lm.nowlevel + "TotalMinutes", totalMinutes);

            BagCon.instance.WinOrDieHidePanel();
            gsm.Die(tujianIndex);
            FinishActing = true;
        }
        // FinishActing is set on the blocked path as well, where Update retries later.
        FinishActing = true;
    }

    private void BlockInteractive()
    {
        gsm.setBtn.GetComponent<Image>().raycastTarget = false;
        gsm.tipBtn.GetComponent<Image>().raycastTarget = false;
    }

    /// <summary>
    /// Polls the shared flag every frame while a death is pending.
    /// </summary>
    private void Update()
    {
        if (isOk)
        {
            print("死亡被堵塞");
            if (!BagCon.instance.duseDieOrWin)
            {
                // isOk is cleared before scheduling, so only one delayed OnComplete is queued
                // rather than one per frame.
                isOk = false;
                Invoke("OnComplete", StartDelay);
            }
        }
    }
}
