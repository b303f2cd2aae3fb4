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

// The shared fixture: a reset world started as the program starts it, its log, and input as the host sends it.
public static class World
{
    // Every log line since the last reset, as "Type: text" (Log, Warning, Error, Exception).
    public static readonly List<string> Log = new List<string>();
    static WebServices.WebServicesStandIn web;
    static string saves;

    static World()
    {
        Application.logMessageReceived += (text, stack, type) => Log.Add(type + ": " + text);
    }

    // A fresh world with a new save folder and the host's scenes registered, nothing loaded. Without web the
    // web services are unreachable.
    public static void Reset(bool web = true)
    {
        saves = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Clear(web);
    }

    // Reset, then start as the program does: scene 0 loads the main scene, the menu is up and the start's
    // queued work (save data, the time fetch) has run.
    public static void Start(bool web = true)
    {
        Reset(web);
        Boot(web);
    }

    // A second run of the program on the same save folder.
    public static void Restart()
    {
        Clear(true);
        Boot(true);
    }

    static void Clear(bool web)
    {
        FrameLoop.Reset();
        Log.Clear();
        Application.persistentDataPath = saves;
        if (web && World.web == null)
        {
            World.web = new WebServices.WebServicesStandIn(0);
            World.web.Start();
        }
        // port 9 (discard) has no listener here, so requests fail at once
        WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + (web ? World.web.Port : 9));
        Scenes.Register();
    }

    static void Boot(bool web)
    {
        FrameLoop.LoadScene(0);
        Until(() => Find("UICanvas/Panel/Menu", false)?.activeInHierarchy == true, 5);
        if (web)
        {
            Idle();
        }
    }

    public static DiContainer Container => Find("SceneContext").GetComponent<SceneContext>().Container;

    public static T Get<T>() => Container.Resolve<T>();

    // An object by path from an active root, through inactive ones (as the host's commands find it).
    public static GameObject Find(string path, bool must = true)
    {
        var go = Scenes.Find(path);
        Assert.True(go != null || !must, "no object at " + path);
        return go;
    }

    public static void Wait(float seconds) => FrameLoop.Run(seconds);

    public static void Until(Func<bool> done, float timeoutSeconds = 2) => Assert.True(FrameLoop.RunUntil(done, timeoutSeconds), "timed out");

    // Runs frames until everything queued on the CommandHandler before now has run.
    public static void Idle()
    {
        bool reached = false;
        Get<CommandHandler>().ExecuteCommand(System.Reactive.Linq.Observable.Return(new Unit()).Do(_ => reached = true), CommandHandler.ExecuteType.AddToQueue);
        Until(() => reached, 5);
    }

    // Loads a level as the level panel's start does; returns the level's root under SceneRoot, once its bag has started.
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

    // The host's commands: click, drag, drop; then frames run for a short while.
    public static void Click(GameObject go, float wait = 0.1f)
    {
        FrameLoop.PointerDown(go);
        FrameLoop.PointerUp(go);
        FrameLoop.Click(go);
        Wait(wait);
    }

    public static void Click(string path, float wait = 0.1f) => Click(Find(path), wait);

    public static void Drag(GameObject go, float x, float y)
    {
        FrameLoop.PressMouse();
        FrameLoop.PointerDown(go);
        Vector3 from = Input.mousePosition, to = new Vector3(x, y, 0);
        for (int i = 1; i <= 10; i++)
        {
            FrameLoop.RunFrame();
            Input.mousePosition = from + (to - from) * (i / 10f);
        }
        FrameLoop.ReleaseMouse();
        FrameLoop.PointerUp(go);
        Wait(0.1f);
    }

    public static void Drop(GameObject slot, GameObject target)
    {
        FrameLoop.PressMouse();
        FrameLoop.PointerDown(slot);
        FrameLoop.RunFrame();
        target.SendMessage("OnTriggerEnter2D", slot.transform.GetChild(0).GetComponent<Collider2D>());
        FrameLoop.RunFrame();
        FrameLoop.ReleaseMouse();
        FrameLoop.PointerUp(slot);
        Wait(0.1f);
    }

    // Fails on any exception logged since the last reset.
    public static void NoExceptions() => Assert.DoesNotContain(Log, l => l.StartsWith("Exception"));
}
