/*
 * Shows the level-select panel for a chosen level with its ending progress. Starting the level
 * loads it, shows a banner unless ad removal is complete, and removes the level from the saved
 * new-levels list. Ending counts come from the levelEnds text resource that Start reads, so Start
 * must run before the panel is filled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Zenject;

public class LevelPanelManager : MonoBehaviour {
    public bool IsSlide { get; set; }
    public static LevelPanelManager instance { get; private set; }

    private string[] levelEnds;
    private Transform levelPanel;

    private int nowLevel;

    [Inject] LevelManager levelmanager;
    private List<int> endIds = new List<int>();
    private LevelPanelManager() {
    }
    /// <summary>
    /// IsSlide lives on the object this static constructor creates, and every method below reads
    /// and writes that shared flag.
    /// </summary>
    static LevelPanelManager() {
        instance = new LevelPanelManager();
        instance.IsSlide = true;
    }
    // Use this for initialization
    void Start () {

        ReadEnds("levelEnds");

        levelPanel = GetLevelPanel();
        print(this.levelPanel.gameObject.name);
    }

    public void OnStartClick()
    {
        levelmanager.LoadLevel(nowLevel);
        if (!GameSceneManager.instance.removeAds.IsComplete)
        {
            ASCSDKInterface.Instance.ShowBanner();
            
        }
        GetGamePanel().gameObject.SetActive(true);
        // Rebuilds the comma-separated list without the current level and skips empty entries, so
        // "1,2,3" with level 2 is saved as "1,3,".
        string[] newlevels = ES3.Load<string>("NewLevels", "1,2,3").Split(',');
        string newLevelsLeft = "";
        foreach (var newlevel in newlevels)
        {
            if(newlevel !="" && nowLevel != int.Parse(newlevel))
            {
                newLevelsLeft += newlevel + ",";
            }
        }
        ES3.Save("NewLevels", newLevelsLeft);
        instance.IsSlide = true;
    }

    public void OnShowLevelPanelSelect(int nowlevel)
    {
        nowLevel = nowlevel;

        this.levelPanel.gameObject.SetActive(true);
        SetLevelPanel();
        instance.IsSlide = false;
    }

    public void TrunOff()
    {
        instance.IsSlide = true;
    }

    void ReadEnds(string path)
    {
        levelEnds = Resources.Load<TextAsset>(path).text.Split('\n');
    }

    bool SetLevelPanel()
    {
        levelPanel.Find("第几关").GetComponent<Text>().text = nowLevel.ToString();
        // The saved list starts with "-1", so the entry count minus one is the number of endings
        // found: "-1,4,7" gives 2, and the default gives 0.
        int endNum = ES3.Load("unlocked" + nowLevel, "-1").Split(',').Length - 1;

        int endCount = GetEndsCount(nowLevel);

        // The shown count is capped at the level's total number of endings.
        levelPanel.Find("schedule").GetComponent<Text>().text = (endNum >= endCount ? endCount : endNum ) + " / " + endCount;
        
        return true;
    }

    bool SetSelectItem()
    {
        return true;
    }

    Transform GetLevelPanel()
    {
        // Both panels are found by path under the "UICanvas" object.
        return GameObject.Find("UICanvas").transform.Find("Panel/SelectLevel/LevelPanel");
    }
    Transform GetGamePanel()
    {
        return GameObject.Find("UICanvas").transform.Find("Panel/GamePanel");
    }

    int GetEndsCount(int level)
    {
        if (level == 25)
        {
            return 1;
        }

        return levelEnds[level - 1].Split('|').Length;
    }
}
