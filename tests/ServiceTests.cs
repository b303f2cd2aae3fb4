using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Type = CommandHandler.ExecuteType;

// The command queue, dialogs, web look-ups, languages and the two-key dictionary.
public class ServiceTests
{
    /// <summary>
    /// Run appends to this trace, and Trace drains it between assertions.
    /// </summary>
    readonly List<string> trace = new List<string>();

    // A command that lasts some frames and notes its start (+) and end (-).
    void Queue(string name, int frames, Type type)
    {
        // FromCoroutine starts Run only when the handler subscribes, so a "+" entry marks when the
        // handler actually began the command.
        World.Get<CommandHandler>().ExecuteCommand(Observable.FromCoroutine<Unit>(o => Run(o, name, frames)), type);
    }

    IEnumerator Run(IObserver<Unit> o, string name, int frames)
    {
        trace.Add(name + "+");
        // Each yield waits one frame; with zero frames the command would end in the frame it
        // starts.
        for (int i = 0; i < frames; i++)
        {
            yield return null;
        }
        trace.Add(name + "-");
        // OnNext followed by OnCompleted is what tells the handler the command has finished.
        o.OnNext(new Unit());
        o.OnCompleted();
    }

    string Trace()
    {
        var s = string.Join(" ", trace);
        trace.Clear();
        return s;
    }

    [Fact]
    public void CommandsRunByTheirExecuteTypeAndWaitWhileSuspended()
    {
        World.Start();
        Queue("A", 5, Type.AddToQueue);
        Queue("B", 1, Type.DontExecuteWhenActionExist);
        Queue("C", 1, Type.AddToQueue);
        Queue("D", 1, Type.AddToQueueAsFirst);
        Queue("F", 2, Type.FreeAction);
        World.Idle();
        // B is dropped because A is running; F runs free alongside A; D jumps ahead of C.
        Assert.Equal("A+ F+ F- A- D+ D- C+ C-", Trace());
        Queue("E", 30, Type.AddToQueue);
        Queue("H", 1, Type.AddToQueue);
        Queue("G", 1, Type.CancelCurrentAndAddToQueueAsFirst);
        World.Idle();
        // G cancels E, which never logs its end, and takes the head of the queue ahead of H.
        Assert.Equal("E+ G+ G- H+ H-", Trace());
        World.Get<CommandHandler>().Suspend();
        Queue("I", 1, Type.AddToQueue);
        // Nothing starts while the handler is suspended.
        World.Wait(0.1f);
        Assert.Empty(trace);
        World.Get<CommandHandler>().Resume();
        World.Idle();
        Assert.Equal("I+ I-", Trace());
        // a head that runs on through a pause is not started again
        Queue("J", 5, Type.AddToQueue);
        World.Get<CommandHandler>().Suspend();
        World.Get<CommandHandler>().Resume();
        World.Idle();
        Assert.Equal("J+ J-", Trace());
    }

    [Fact]
    public void DialogsShowThroughTheQueueAndFailWithoutAHandler()
    {
        World.Start();
        string chosen = null;
        // Choice B's action sets chosen, and the dialog hides after the click.
        MessageBroker.Default.Publish(new MessageManager.TwoChoiceMessage { Message = "Quit?", ChoiceBAction = () => chosen = "No" });
        World.Wait(0.1f);
        Assert.Equal("Quit?", World.Find("UICanvas/Dialog/Text").GetComponent<Text>().text);
        World.Click("UICanvas/Dialog/B");
        Assert.Equal("No", chosen);
        Assert.False(World.Find("UICanvas/Dialog").activeSelf);
        var moon = new Sprite();
        MessageBroker.Default.Publish(new MessageManager.ImageMessage { sprite = moon, ClickAction = () => chosen = "OK" });
        World.Wait(0.1f);
        Assert.Same(moon, World.Find("UICanvas/ImageDialog/Image").GetComponent<Image>().sprite);
        World.Click("UICanvas/ImageDialog/OK");
        Assert.Equal("OK", chosen);
        // without a dialog in the scene the command fails, and the queue goes on
        UnityEngine.Object.Destroy(World.Find("UICanvas/Dialog"));
        // The wait lets the destroy take effect before the next message is published; Idle
        // completing afterwards shows the queue moved past the failed command.
        World.Wait(0.05f);
        MessageBroker.Default.Publish(new MessageManager.TwoChoiceMessage());
        World.Idle();
        Assert.Contains(World.Log, l => l.Contains("No Message Handler Subscribe"));
    }

    [Fact]
    public void WebLookUpsGiveTheTimeTheAddressAndItsCountryCode()
    {
        World.Start(boot: false);
        var time = NetworkManager.GetTimeAsync();
        var ip = NetworkManager.GetIP();
        World.Until(() => time.IsCompleted && ip.IsCompleted, 5);
        Assert.InRange((time.Result - DateTime.Now).TotalMinutes, -1, 1);
        Assert.Equal("127.0.0.1", ip.Result.Trim());
        var code = NetworkManager.GetLocationCode(ip.Result.Trim());
        World.Until(() => code.IsCompleted, 5);
        Assert.Equal("ZZ", code.Result);
    }

    [Fact]
    public void LanguageSwitchSetsTheMaterialsAndTextsFollowWhenEnabled()
    {
        World.Start();
        var material = new Material();
        FrameLoop.RegisterAsset("Materials/MultiMat/Title", material);
        var words = ScriptableObject.CreateInstance<MultiLanguageText>();
        words.CN_Text = "开始";
        words.JP_Text = "スタート";
        var go = World.Make("Title", World.Find("UICanvas").transform);
        var text = go.AddComponent<Text>();
        go.AddComponent<MultiLanguageTextController>().Text = words;
        World.Wake(go);
        Assert.Equal("开始", text.text);
        // Switching to Japanese sets _CL to 2 on the registered material, but the text changes
        // only after the object is disabled and enabled again.
        World.Get<GameLanguageManager>().SetCurrentLanguage(GameLanguageManager.SupportedLanguage.Japanese);
        Assert.Equal(2, material.GetInt("_CL"));
        go.SetActive(false);
        go.SetActive(true);
        Assert.Equal("スタート", text.text);
    }

    [Fact]
    public void TwoKeyDictionaryAddsAnInnerTableOnReadOnly()
    {
        var found = new MultiKeyDictionary<string, int, string>();
        // The outer indexer creates the inner table, so assigning through two keys needs no setup.
        found["Level1"][2] = "door";
        Assert.True(found.ContainsKey("Level1", 2));
        Assert.False(found.ContainsKey("Level2", 2));
        Assert.False(found.ContainsKey("Level2"));
        // A read of a missing outer key adds an empty inner table, so ContainsKey turns true
        // afterwards.
        Assert.Empty(found["Level2"]);
        Assert.True(found.ContainsKey("Level2"));
    }
}
