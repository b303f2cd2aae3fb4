/*
 * Drives a started game through the Host and World helpers, clicking level nodes and dropping bag
 * items onto targets, then checks bag contents, slot sprites, saved values, screen positions and
 * the log. Each test begins with World.Start, so it runs on a fresh save folder, and xUnit calls
 * Dispose after each one, which fails the test if any logged line starts with "Exception". Shows
 * builds the activation nodes that the use-counter test hangs on its counter.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The rules that what a player does rests on, related cases in one test.
public class RuleTests : IDisposable
{
    /// <summary>
    /// Path prefixes taken from Host; every click, sprite and text lookup below joins one of them
    /// with an object path.
    /// </summary>
    const string Ui = Host.Ui, End = Host.End;
    static readonly string L1 = Host.L(1);

    /// <summary>
    /// Runs after every test in this class, so a test that expects exceptions must remove those log
    /// lines before it returns.
    /// </summary>
    public void Dispose() => World.NoExceptions();

    /// <summary>
    /// Pick clicks a node on level 1's Page1; on a full bag or a hidden page the click adds
    /// nothing.
    /// </summary>
    static void Pick(string node) => Host.Click(L1 + "Game/Page1/" + node);

    // A node that shows an object when the use counter calls it.
    static NodeController Shows(Transform parent, string name, GameObject shown)
    {
        // Make hands back an inactive object that has no components yet; the caller's World.Wake
        // on an ancestor later injects these components, since Wake covers every descendant.
        var go = World.Make(name, parent);
        go.SetActive(true);
        var node = go.AddComponent<NodeController>();
        // When the counter calls this node, its ActivationAction activates the one object listed
        // here.
        go.AddComponent<ActivationAction>().ActivateGos.Add(shown);
        return node;
    }

    [Fact]
    public void BagHoldsFourCombinesEitherWayTakesBackTheSlotAndPicksNeedRoomAndTheirPage()
    {
        // Bows gives item 0 and Blades gives item 1, and as super items they can be picked any
        // number of times; the slot is Combine and the parked half shows as i5.
        World.Start();
        Host.Start(1);
        // halves a player can pick up again and again
        Host.Node<CQGetItem>(1, "Bows", g => { g.itemIndex = 0; g.thisIsSuperItem = true; });
        Host.Node<CQGetItem>(1, "Blades", g => { g.itemIndex = 1; g.thisIsSuperItem = true; });
        // the bow's page is not the one shown
        Host.Click(L1 + "Game/Page0/Bow");
        Assert.Equal("", Host.Bag(1));
        // The blade goes to i1 and the bow to i2; dropping i1 parks the blade in i5, which moves
        // the bow up to i1, and dropping that bow completes one Key.
        Pick("Blades");
        Pick("Bows");
        Host.Drop(1, "i1", "Bag/Combine");
        Assert.Equal("Key blade 1", Host.Sprite(L1 + "Bag/Items/i5"));
        Host.Drop(1, "i1", "Bag/Combine");
        Assert.Equal("Key 1", Host.Bag(1));
        Pick("Bows");
        Pick("Blades");
        // Here the bow is picked first, yet after the key it is the blade that lands at i2. The
        // next drop moves the bow up to i2, so two drops on i2 give the same Key.
        Host.Drop(1, "i2", "Bag/Combine");
        Host.Drop(1, "i2", "Bag/Combine");
        Assert.Equal("Key 1,Key 1", Host.Bag(1));
        Assert.False(Host.Shown(L1 + "Bag/Items/i5"));

        Pick("Bows");
        // A lone bow has nothing to pair with, so it stays parked in i5 and the bag keeps its two
        // keys; dropping i5 on Combine then moves the bow back to the end of the bag.
        Host.Drop(1, "i3", "Bag/Combine");
        Assert.Equal("Key 1,Key 1", Host.Bag(1));
        Host.Drop(1, "i5", "Bag/Combine");
        Assert.Equal("Key 1,Key 1,Key bow 1", Host.Bag(1));
        Assert.False(Host.Shown(L1 + "Bag/Items/i5"));

        // With the bow parked, the blade and a new bow bring the bag to four items; the blade
        // picked after the Get click therefore adds nothing, and the bag stays at four.
        Host.Drop(1, "i3", "Bag/Combine");
        Pick("Blades");
        Pick("Bows");
        Host.Click(L1 + "Bag/Get");
        Pick("Blades");
        Assert.Equal("Key 1,Key 1,Key blade 1,Key bow 1", Host.Bag(1));
        Assert.False(Host.Shown(L1 + "Bag/Get"));
        // no room to take the slot's bow back
        Host.Drop(1, "i5", "Bag/Combine");
        Assert.Equal("Key bow 1", Host.Sprite(L1 + "Bag/Items/i5"));
        Assert.True(Host.Shown(L1 + "Bag/Items/i5"));
        // the key is no half of itself
        Host.Drop(1, "i1", "Bag/Combine");
        Assert.Equal("Key 1,Key 1,Key blade 1,Key bow 1", Host.Bag(1));
        Assert.Equal("Key bow 1", Host.Sprite(L1 + "Bag/Items/i5"));
    }

    [Fact]
    public void ItemTwentyTwoCountsTwiceOnAUseCounter()
    {
        World.Start();
        Host.Start(1);
        // the game's later levels have item 22; level 1 gets sprites up to it
        CQ.instance.items = Scenes.Items.Concat(Enumerable.Range(15, 8).Select(i => new Sprite { name = "Item " + i })).ToArray();
        Host.Node<CQGetItem>(1, "Hammer", g => { g.itemIndex = 22; g.thisIsSuperItem = true; });
        var page = World.Find(L1 + "Game/Page1").transform;
        var lamp = World.Make("Lamp", page);
        var nails = World.Make("Nails", page).transform;
        var render = World.Make("Render", nails);
        render.AddComponent<Renderer>();
        var text = World.Make("Text", render.transform);
        text.SetActive(true);
        text.AddComponent<Renderer>();
        text.AddComponent<TextMesh>();
        text.AddComponent<SpriteText>();
        var board = World.Make("Board", nails);
        board.SetActive(true);
        var use = board.AddComponent<CQUseItem>();
        // Item 22 is accepted in six of the counter's item fields and item 1 in one, which is how
        // item 22 can count twice against a single use.
        use.itemIndex = use.itemIndex3 = use.itemIndex4 = use.itemIndex5 = use.itemIndex6 = use.itemIndex7 = 22;
        use.itemIndex2 = 1;
        use.daishiyongcishu = 3;
        // SmallAfterFinish reveals the render that holds the counter's text, and ActionAfterFinish
        // lights the lamp once the counter runs out.
        use.SmallAfterFinish = Shows(nails, "Hit", render);
        use.ActionAfterFinish = Shows(nails, "Done", lamp);
        // Waking Nails injects the counter, Hit and Done along with the text parts, then activates
        // them.
        World.Wake(nails.gameObject);

        Pick("Blade");
        Host.Drop(1, "i1", "Game/Page1/Nails/Board");
        // One use of item 1 shows the counter text and leaves the lamp off.
        Assert.Equal("1/7", text.GetComponent<TextMesh>().text);
        Assert.False(lamp.activeSelf);
        Pick("Hammer");
        Assert.Equal("Item 22", Host.Sprite(L1 + "Bag/Items/i1"));
        // 3 - 1 - 2: the counter runs out
        Host.Drop(1, "i1", "Game/Page1/Nails/Board");
        Assert.True(lamp.activeSelf);
        // The hammer is used up, so the bag is empty again.
        Assert.Equal("", Host.Bag(1));
    }

    [Fact]
    public void Level25OpensOnlyOnceLevels1To24AreAllPassed()
    {
        World.Start();
        // far on: every level up to 24 passed but 4 and 5
        for (int n = 1; n <= 24; n++)
        {
            // Passed levels are stored as 1 and unpassed as 0, so here every level but 4 and 5 is
            // passed.
            ES3.Save("IsPassedLevel" + n, n == 4 || n == 5 ? 0 : 1);
        }
        ES3.Save("nowlockLevel", 23);
        Host.Start(5);
        Host.Escape(5);
        // Level 4 is still unpassed after level 5 is won, so a log line names it, nowlockLevel
        // stays at 23 and NewLevels holds only 1 to 3.
        Assert.Contains("Log: 第4还未通关", World.Log);
        Assert.Equal(23, Host.Saved("nowlockLevel"));
        Assert.Equal("1,2,3,", Host.SavedText("NewLevels"));
        Host.Click(End + "Win/Menu");
        Host.Start(4);
        Host.Escape(4);
        // Winning level 4 completes levels 1 to 24, which raises nowlockLevel from 23 to 24 and
        // appends 25 to NewLevels.
        Assert.Equal(24, Host.Saved("nowlockLevel"));
        Assert.Equal("1,2,3,25,", Host.SavedText("NewLevels"));
    }

    [Theory]
    [InlineData(1080, 2160, 640)]
    [InlineData(1080, 2340, 640)]
    [InlineData(1920, 1080, 600)]
    [InlineData(1200, 1920, 560)]
    [InlineData(1080, 1822, 575)]
    public void PagesAreFartherApartOnNarrowerScreens(int width, int height, float distance)
    {
        World.Start();
        Screen.width = width;
        Screen.height = height;
        Host.Start(1);
        // Frames run for 0.45 s after the click before Game's local x is read; on a 1080 × 2160
        // screen that x is 640, and on 1920 × 1080 it is 600.
        Host.Click(L1 + "MoveCon/Left", 0.45f);
        Assert.Equal(distance, World.Find(L1 + "Game").transform.localPosition.x);
    }

    [Fact]
    public void NoTimeServiceAsksToQuitOrRetry()
    {
        // Without web the proxy points at a dead port, and the boot waits for the menu but skips
        // the idle step.
        World.Start(web: false);
        string dialog = "UICanvas/Dialog/";
        // the dialog object starts out shown and empty, then hides until a message comes
        World.Until(() => Host.Shown(dialog) && Host.Text(dialog + "Text") != "", 5);
        Assert.Equal("网络连接失败……", Host.Text(dialog + "Text"));
        Assert.Equal("退出", Host.Text(dialog + "A/Text"));
        Assert.Equal("重试", Host.Text(dialog + "B/Text"));
        Host.Click(dialog + "B");
        // Choice B starts a second time request, so GettingTime appears twice in the log; that
        // request fails as well, which brings the dialog back.
        Assert.Equal(2, World.Log.Count(l => l == "Log: GettingTime"));
        World.Until(() => Host.Shown(dialog), 5);
        Host.Click(dialog + "A");
        // Choice A requests a quit and logs TalkingDataGA.OnEnd exactly once, without the "Already
        // Acting" message.
        Assert.True(FrameLoop.QuitRequested);
        Assert.Single(World.Log, l => l == "Log: TalkingDataGA.OnEnd");
        Assert.DoesNotContain(World.Log, l => l.Contains("Already Acting"));
        // each failed request is an unhandled error, logged as the engine logs one
        World.Log.RemoveAll(l => l.StartsWith("Exception: WebException"));
    }

    [Fact]
    public void NoVideoReadyShowsAMessageAndNoneOrAFailedOneUnlocksNothing()
    {
        World.Start();
        // With no video ready, the hint on the death screen shows a message instead of the tip and
        // leaves tipslevel1_0 at 0.
        ASCSDKInterface.Instance.VideoReady = false;
        Host.Start(1);
        Host.Die(1);
        Host.Click(End + "Die/Hint");
        Assert.Equal("广告加载失败，请检查网络", Host.Text(Ui + "Message/Text"));
        Assert.False(Host.Shown(End + "Die/Tip"));
        Assert.Equal(0, Host.Saved("tipslevel1_0"));
        Host.Click(Ui + "Message/Close");
        Host.Click(End + "Die/Menu");

        string items = Host.Col + "Items/";
        Host.Click(Ui + "Menu/CollectBtn");
        Host.Click(Host.Col + "ItemTab");
        Host.Click(items + "Pages/page0/item0/locked");
        // The collection's ad button takes the same path: a message appears, itemislock0 stays 0
        // and the detail text keeps its locked label.
        Host.Click(items + "Detail/ADBtn");
        Assert.True(Host.Shown(Ui + "Message"));
        Assert.Equal(0, Host.Saved("itemislock0"));
        Assert.Equal("未解锁", Host.Text(items + "Detail/TextBG/Text"));
        // nor does a video that fails
        ASCSDKInterface.Instance.VideoReady = true;
        ASCSDKInterface.Instance.VideoResult = CallBackStatus.FAILED;
        Host.Click(items + "Pages/page0/item0/locked");
        Host.Click(items + "Detail/ADBtn");
        Assert.Equal(0, Host.Saved("itemislock0"));
        Assert.Equal("未解锁", Host.Text(items + "Detail/TextBG/Text"));
    }
}
