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
            Console.WriteLine((type == LogType.Log ? "" : type + ": ") + text.Split('\n')[0] + (stack == "" ? "" : " " + stack.Split('\n')[0].Trim()));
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
            if (words[0] == "quit")
            {
                break;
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

    static void Run(string[] w)
    {
        GameObject go = w.Length > 1 && w[0] != "wait" ? Get(w[1]) : null;
        switch (w[0])
        {
            case "click":
                FrameLoop.PointerDown(go);
                FrameLoop.PointerUp(go);
                FrameLoop.Click(go);
                break;
            case "drag":
                FrameLoop.PressMouse();
                FrameLoop.PointerDown(go);
                Vector3 from = Input.mousePosition, to = new Vector3(Number(w[2]), Number(w[3]), 0);
                for (int i = 1; i <= 10; i++)
                {
                    FrameLoop.RunFrame();
                    Input.mousePosition = from + (to - from) * (i / 10f);
                }
                FrameLoop.ReleaseMouse();
                FrameLoop.PointerUp(go);
                break;
            case "drop":
                var target = Get(w[2]);
                FrameLoop.PressMouse();
                FrameLoop.PointerDown(go);
                FrameLoop.RunFrame();
                // the slot's dragged copy (its child 0) now overlaps the target
                target.SendMessage("OnTriggerEnter2D", go.transform.GetChild(0).GetComponent<Collider2D>());
                FrameLoop.RunFrame();
                FrameLoop.ReleaseMouse();
                FrameLoop.PointerUp(go);
                break;
            case "wait":
                FrameLoop.Run(Number(w[1]));
                break;
            case "show":
                foreach (var root in go != null ? new[] { go } : SceneManager.GetActiveScene().GetRootGameObjects())
                {
                    Show(root.transform, w.Length > 1 ? w[1] : root.name);
                }
                break;
            default:
                Console.WriteLine("commands: click PATH | drag PATH X Y | drop SLOT TARGET | wait SECONDS | show [PATH] | quit");
                break;
        }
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
        Console.WriteLine(path + (text != null ? "  \"" + text.text.Replace("\n", "\\n") + "\"" : "") + (sprite != null ? "  [" + sprite.name + "]" : ""));
        for (int i = 0; i < t.childCount; i++)
        {
            Show(t.GetChild(i), path + "/" + t.GetChild(i).name);
        }
    }
}
