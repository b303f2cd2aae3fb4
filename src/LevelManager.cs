/*
 * Loads levels by number from SceneInfo assets under Resources/Data/Levels, keyed by each asset's
 * Level value. Initialize must build that map before LoadLevel runs. LoadLevel records the level,
 * saves its start time and asks the scene manager to show the scene and game panel.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

public class LevelManager : IInitializable
{
    [Inject] GameSceneManager gsm;
    public int nowlevel;
    Dictionary<int, SceneInfo> Levels;
    int maxLevelCount = 30;

    public void LoadLevel(int i)
    {
        nowlevel = i;
        // CQWin and CQDie read this to count the time played.
        ES3.Save("level" + i + "Start", System.DateTime.Now.ToLongTimeString());

        gsm.ShowScene(Levels[i]);
        gsm.ShowGamePanel();
    }

    public void NextLevel()
    {
        // Levels stop at maxLevelCount (30); past it, NextLevel does nothing.
        if (nowlevel < maxLevelCount)
        {
            LoadLevel(nowlevel + 1);
        }
    }

    public void Initialize()
    {
        Levels = Resources.LoadAll<SceneInfo>(@"Data/Levels").ToDictionary(n => n.Level, n => n);
    }
}
