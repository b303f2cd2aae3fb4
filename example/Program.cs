using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The host: loads the start scene, runs frames and passes typed commands on. An argument sets the save folder.
public static class Program
{
    static readonly ConcurrentQueue<string> Lines = new ConcurrentQueue<string>();

    public static void Main(string[] args)
    {
        if (args.Length > 0)
        {
            Application.persistentDataPath = args[0];
        }
        Application.logMessageReceived += (text, stack, type) =>
            Console.WriteLine((type == LogType.Log ? "" : type + ": ") + text.Split('\n')[0]
                + (stack == "" ? "" : " " + stack.Split('\n')[0].Trim()));
        // Frames go on while the player types, so input is read on another thread.
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Lines.Enqueue(line);
            }
            Lines.Enqueue("quit");
        }) { IsBackground = true }.Start();
        Scenes.Register();
        FrameLoop.LoadScene(0);
        // the loading scene's turn: commands start once it has given way to the menu
        FrameLoop.Run(1);
        while (!FrameLoop.QuitRequested)
        {
            if (!FrameLoop.RunUntil(() => !Lines.IsEmpty, 1) || !Lines.TryDequeue(out var line))
            {
                continue;
            }
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            try
            {
                Run(words);
            }
            catch (Exception e)
            {
                Console.WriteLine("! " + e.Message);
            }
            FrameLoop.Run(0.5f);
        }
    }

    public static void Run(params string[] w)
    {
        GameObject go = w.Length > 1 && w[0] != "wait" ? Get(w[1]) : null;
        switch (w[0])
        {
            case "click":
                Click(go);
                break;
            case "drag":
                Drag(go, Number(w[2]), Number(w[3]));
                break;
            case "drop":
                Drop(go, Get(w[2]));
                break;
            case "wait":
                FrameLoop.Run(Number(w[1]));
                break;
            // as a player closing the window: the next frame ends the scene
            case "quit":
                Application.Quit();
                break;
            case "show":
                foreach (var root in go != null ? new[] { go } : SceneManager.GetActiveScene().GetRootGameObjects())
                {
                    Show(root.transform, w.Length > 1 ? w[1] : root.name);
                }
                break;
            default:
                Console.WriteLine("commands: click PATH, drag PATH X Y, drop SLOT TARGET, wait SECONDS, show [PATH], quit");
                break;
        }
    }

    public static void Click(GameObject go)
    {
        FrameLoop.PressMouse();
        FrameLoop.PointerDown(go);
        FrameLoop.RunFrame();
        FrameLoop.PointerUp(go);
        FrameLoop.ReleaseMouse();
        FrameLoop.Click(go);
    }

    public static void Drag(GameObject go, float x, float y)
    {
        FrameLoop.PressMouse();
        FrameLoop.PointerDown(go);
        Vector3 from = Input.mousePosition, to = new Vector3(x, y, 0);
        // the pointer moves before each frame, so the last Update sees it at the end point
        for (int i = 1; i <= 10; i++)
        {
            Input.mousePosition = from + (to - from) * (i / 10f);
            FrameLoop.RunFrame();
        }
        FrameLoop.ReleaseMouse();
        FrameLoop.PointerUp(go);
    }

    public static void Drop(GameObject slot, GameObject target)
    {
        FrameLoop.PressMouse();
        FrameLoop.PointerDown(slot);
        FrameLoop.RunFrame();
        // the slot's dragged copy (its child 0) now overlaps the target
        target.SendMessage("OnTriggerEnter2D", slot.transform.GetChild(0).GetComponent<Collider2D>());
        FrameLoop.RunFrame();
        FrameLoop.ReleaseMouse();
        FrameLoop.PointerUp(slot);
    }

    static GameObject Get(string path)
    {
        return Scenes.Find(path) ?? throw new ArgumentException("no object at " + path);
    }

    static float Number(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    // One line per active object: its path, its text, its sprite.
    static void Show(Transform t, string path)
    {
        if (!t.gameObject.activeSelf)
        {
            return;
        }
        var text = t.GetComponent<Text>();
        var image = t.GetComponent<Image>();
        var sprite = image != null ? image.sprite : null;
        Console.WriteLine(path + (text != null ? "  \"" + text.text.Replace("\n", "\\n") + "\"" : "")
            + (sprite != null ? "  [" + sprite.name + "]" : ""));
        for (int i = 0; i < t.childCount; i++)
        {
            Show(t.GetChild(i), path + "/" + t.GetChild(i).name);
        }
    }
}
