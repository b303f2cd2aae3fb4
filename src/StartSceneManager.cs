/*
 * Loads the scene at the injected build index in the background, reporting progress, and holds
 * activation until loading is done. The load runs as a queued command, and its completion calls
 * StartGame, which lets the scene switch.
 */
using System;
using System.Collections;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

public class StartSceneManager : MonoBehaviour
{
    [Serializable]
    public class Settings
    {
        public int TargetSceneIndex;

        public Settings(int targetSceneIndex)
        {
            TargetSceneIndex = targetSceneIndex;
        }
    }

    [Inject] private Settings _settings;
    [Inject] private CommandHandler _ch;

    public UnityEngine.UI.Text InfoText;

    private AsyncOperation Progress;
    public GameObject loadPanel;
    void Awake()
    {
    }
    public void Start()
    {
        // DoOnCompleted calls StartGame only after the coroutine's final progress value, by which
        // time Progress has been assigned.
        _ch.ExecuteCommand(Observable.FromCoroutine<float>(f => LoadStartScene(f))
            .DoOnCompleted(()=>StartGame()).AsUnitObservable(), CommandHandler.ExecuteType.AddToQueue);
    }

    public void StartGame()
    {
        Progress.allowSceneActivation = true;
    }

    public void ExitGame()
    {
        Application.Quit();
    }
    
    IEnumerator LoadStartScene(IObserver<float> observer)
    {
        Progress = SceneManager.LoadSceneAsync(_settings.TargetSceneIndex);
        Progress.allowSceneActivation = false;              //ProgressBar抓到90%時，加上允許切換場景 progress最大會是0.9
        // Progress is emitted each frame, for example 0.3, then 0.7, until 0.9 ends the loop and
        // is sent once more.
        while (Progress.progress < 0.9f)
        {
            observer.OnNext(Progress.progress);
            yield return null;
        }
        observer.OnNext(Progress.progress);
        observer.OnCompleted();
    }
}
