/*
 * Ends a level in victory. OnComplete blocks the settings and tip buttons, records the reached end
 * in ES3 saves and hands off to the scene manager. On the first pass of a level it also sends
 * analytics and unlocks the next level. While BagCon reports duseDieOrWin, OnComplete only sets
 * isOk, and Update retries through Invoke after StartDelay once that flag drops.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class CQWin : NodeCompleteAction
{
    [Inject] SQLHandler _sh;
    [Inject] GameSceneManager gsm;
    [Inject] LevelManager lm;
    [Inject] TalkingDataController tdc;
    /// <summary>
    /// Pending-retry flag that Update reads.
    /// </summary>
    bool isOk=false;
    public int tujianIndex;
    public override string GetTypeName()
    {
        return "沙雕系/胜利";
    }

    public override void OnComplete()
    {
        BlockInteractive();
        isOk = true;
        BagCon.instance.isCon = false;
        if (!BagCon.instance.duseDieOrWin)
        {
            SoundController.instance.PlaySoundEffect(SoundController.instance.acs[2], false, 1);
            // Marks this end as reached under the endislock key that EndPanelManager reads.
            ES3.Save<int>("endislock" +tujianIndex,1);
            // The unlocked list is a comma string seeded with -1, such as "-1,3,5", so every entry
            // parses as an int.
            string[] unlockedEnds = ES3.Load<string>("unlocked" + lm.nowlevel, "-1").Split(',');
            bool canAdd = true;
            foreach (var unlockedEnd in unlockedEnds)
            {
                if(int.Parse(unlockedEnd)==tujianIndex)
                {
                    canAdd = false;
                    break;
                }
            }
            if (canAdd)
            {
                ES3.Save<string>("unlocked" + lm.nowlevel, ES3.Load<string>("unlocked" + lm.nowlevel, "-1") +","+tujianIndex );
                // Subtracting one drops the -1 seed, so "-1,3,5" counts as 2 ends.
                int unlockedEndCount = ES3.Load<string>("unlocked" + lm.nowlevel).Split(',').Length-1;
                // Zero makes EndPanelManager show this end's new marker until it is clicked.
                ES3.Save<int>("newendislock"+ tujianIndex, 0);
                // Line nowlevel-1 of levelEnds lists that level's ends separated by '|'. When the
                // unlocked count equals that number, the level is saved as cleared.
                if (unlockedEndCount == Resources.Load<TextAsset>("levelEnds").text.Split('\n')[lm.nowlevel - 1].Split('|').Length)
                {
                    ES3.Save<int>("clear"+ lm.nowlevel,  1);
                }

            }

            isOk = false;
            BagCon.instance.WinOrDieHidePanel();
            gsm.Win(tujianIndex);
            FinishActing = true;
            // Analytics and unlocking run only the first time the level is passed, guarded by
            // IsPassedLevel.
            if (ES3.Load<int>("IsPassedLevel" + lm.nowlevel,0) == 0)
            {

                Dictionary<string, int> Level = new Dictionary<string, int>();
                Level.Add("关卡" + lm.nowlevel, 1);
                tdc.OnEvent("通关统计", Level);
                Dictionary<string, int> LevelTime = new Dictionary<string, int>();
                int timeMinutes = ES3.Load<int>("level" + lm.nowlevel + "TotalMinutes",0);
                // Minutes since the start time saved by LevelManager.LoadLevel are rounded up and
                // added to the stored total; for example, 3 stored plus 4.2 minutes gives 8.
                System.TimeSpan playTime = System.DateTime.Now - System.DateTime.Parse(ES3.Load<string>("level" + lm.nowlevel + "Start"));
                timeMinutes += Mathf.CeilToInt((float)playTime.TotalMinutes);
                ES3.Save<int>("level" + lm.nowlevel + "TotalMinutes",timeMinutes);
                LevelTime.Add("关卡" + lm.nowlevel, timeMinutes);
                print("关卡" + lm.nowlevel + "所花费的时间为" + timeMinutes + "分钟");
                tdc.OnEvent("时长统计", LevelTime);
                print("统计数据发送完成");

                ES3.Save<int>("IsPassedLevel" + lm.nowlevel, 1);

                //未满级数解锁
                string newLevels = "";
                // Rebuilds NewLevels without the level just passed, keeping the trailing-comma
                // format.
                foreach (var level in ES3.Load<string>("NewLevels").Split(','))
                {
                    if (level != ""&&lm.nowlevel!=int.Parse(level))
                    {
                        newLevels += level + ",";
                    }
                }
                // nowlockLevel defaults to 2. Below 23, the level two above it is added as new and
                // the counter rises by one; for example, 5 adds level 7 and stores 6.
                if (ES3.Load<int>("nowlockLevel", 2) < 23)
                {
                    newLevels += (ES3.Load<int>("nowlockLevel", 2) + 2) + ",";
                    ES3.Save<int>("nowlockLevel", ES3.Load<int>("nowlockLevel", 2) + 1);
                }
                else if (ES3.Load<int>("nowlockLevel", 2) == 23)
                {
                    // At 23, level 25 is added only after levels 1 through 24 all have
                    // IsPassedLevel set.
                    bool isAllClear = true;
                    for (int i = 1; i < 25; i++)
                    {
                        if (ES3.Load<int>("IsPassedLevel" + i,0) == 0)
                        {
                            isAllClear = false;
                            Debug.Log("第" + i + "还未通关");
                            break;
                        }
                    }
                    if (isAllClear)
                    {
                        Debug.Log("CQWin.cs->93；全通关了！解锁25关！");
                        ES3.Save<int>("nowlockLevel", ES3.Load<int>("nowlockLevel", 2) + 1);
                        newLevels += 25 + ",";
                    }
                }
                ES3.Save<string>("NewLevels", newLevels);

                TalkingDataGA.OnEvent("关卡"+ lm.nowlevel, null);
            }
        }


        // Also runs on the deferred path, so the node is marked finished before the retry happens.
        FinishActing = true;
    }

    /// <summary>
    /// Turning off raycastTarget on both button images stops them from taking clicks.
    /// </summary>
    private void BlockInteractive()
    {
        gsm.setBtn.GetComponent<Image>().raycastTarget = false;
        gsm.tipBtn.GetComponent<Image>().raycastTarget = false;
    }

    private void Update()
    {
        // isOk is cleared first so the retry is scheduled once, not every frame; Invoke then calls
        // OnComplete after StartDelay seconds.
        if (isOk && !BagCon.instance.duseDieOrWin)
        {
            isOk = false;
            
            Invoke("OnComplete",StartDelay);

        }
    }

}
