using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Unity.Linq;
using UniRx;
using UnityEngine;
using Xunit;
using Zenject;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The shared fixture: a fresh world started as the program starts, its log, input as the host sends it.
public static class World
{
    // The log since the last start, as "Type: text".
    public static readonly List<string> Log = new List<string>();
    static WebServices.WebServicesStandIn web;
    static string saves;

    static World()
    {
        Application.logMessageReceived += (text, stack, type) => Log.Add(type + ": " + text);
    }

    // A fresh world with a new save folder; with boot, started as the program starts (menu up, the start's
    // queued work done). Without web the web services are unreachable.
    public static void Start(bool web = true, bool boot = true)
    {
        saves = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Restart(web, boot);
    }

    // The same on the same save folder: a second run of the program.
    public static void Restart(bool web = true, bool boot = true)
    {
        FrameLoop.Reset();
        Log.Clear();
        Application.persistentDataPath = saves;
        if (web && World.web == null)
        {
            World.web = new WebServices.WebServicesStandIn(0);
            World.web.Start();
        }
        // nothing listens on port 9: requests fail at once
        WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + (web ? World.web.Port : 9));
        Scenes.Register();
        if (boot)
        {
            FrameLoop.LoadScene(0);
            Until(() => Scenes.Find("UICanvas/Panel/Menu")?.activeInHierarchy == true, 5);
            if (web)
            {
                Idle();
            }
        }
    }

    public static DiContainer Container => Find("SceneContext").GetComponent<SceneContext>().Container;

    public static T Get<T>() => Container.Resolve<T>();

    // As the host's commands find it: from an active root, through inactive objects.
    public static GameObject Find(string path)
    {
        var go = Scenes.Find(path);
        Assert.True(go != null, "no object at " + path);
        return go;
    }

    public static void Wait(float seconds) => FrameLoop.Run(seconds);

    public static void Until(Func<bool> done, float timeoutSeconds = 2) => Assert.True(FrameLoop.RunUntil(done, timeoutSeconds), "timed out");

    // Runs frames until what the CommandHandler holds now has run.
    public static void Idle()
    {
        bool reached = false;
        Get<CommandHandler>().ExecuteCommand(System.Reactive.Linq.Observable.Return(new Unit()).Do(_ => reached = true), CommandHandler.ExecuteType.AddToQueue);
        Until(() => reached, 5);
    }

    // Loads a level as the level panel's start does; returns its root once its bag has started.
    public static Transform Play(int level = 1)
    {
        Get<LevelManager>().LoadLevel(level);
        Until(() => BagCon.instance != null);
        return Find("SceneCanvas/SceneRoot").transform.GetChild(0);
    }

    // An inactive object to build a test's parts on; Wake injects them and activates it.
    public static GameObject Make(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        go.transform.SetParent(parent);
        return go;
    }

    public static GameObject Wake(GameObject go)
    {
        foreach (var c in go.Descendants().Append(go).SelectMany(g => g.GetComponents<MonoBehaviour>()))
        {
            Container.Inject(c);
        }
        go.SetActive(true);
        return go;
    }

    // The host's commands: click, drag; then frames run for a short while.
    public static void Click(GameObject go, float wait = 0.1f)
    {
        Program.Click(go);
        Wait(wait);
    }

    public static void Click(string path, float wait = 0.1f) => Click(Find(path), wait);

    public static void Drag(GameObject go, float x, float y)
    {
        Program.Drag(go, x, y);
        Wait(0.1f);
    }

    public static void NoExceptions() => Assert.DoesNotContain(Log, l => l.StartsWith("Exception"));
}
