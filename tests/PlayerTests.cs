/*
 * Drives the game end to end as a player would. Each test starts the world, sends host commands
 * through Host and reads back what shows: scene paths, Text and Image contents, values saved
 * through ES3, and lines in World.Log. Host.Run splits a command line into words for Program.Run
 * and then advances frames with World.Wait. Every path is built from the canvas prefixes and the
 * per-level root L(n), so a test only names the level and the part it touches. Helpers such as
 * Start, PickBothHalves and Escape chain clicks and drops in the order the game needs, with waits
 * long enough for slides and fades to finish.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Input as the host sends it, and what a player sees of the result.
public static class Host
{
    /// <summary>
    /// The prefixes nest: Select, End and Col all begin with Ui, so moving the panel root moves all
    /// of them. Each ends in a slash, so a child name can be appended directly.
    /// </summary>
    public const string Ui = "UICanvas/Panel/", Select = Ui + "SelectLevel/", End = Ui + "End/", Col = Ui + "Collections/";

    /// <summary>
    /// Unity appends "(Clone)" to the name of an instantiated object, so L(2) gives
    /// "SceneCanvas/SceneRoot/Level2(Clone)/".
    /// </summary>
    public static string L(int n) => "SceneCanvas/SceneRoot/Level" + n + "(Clone)/";

    // One host command, then frames for a short while.
    public static void Run(string line, float wait = 0.1f)
    {
        // Paths must hold no spaces, because the line is split at every space into the words
        // Program.Run receives. Drop relies on this split to pass its slot and its target as two
        // separate words.
        Program.Run(line.Split(' '));
        // The default 0.1 seconds lets a click's effects settle. Callers pass longer waits, such
        // as 0.45, where a slide or a fade must finish before the next step.
        World.Wait(wait);
    }

    public static void Click(string path, float wait = 0.1f) => Run("click " + path, wait);

    /// <summary>
    /// The slot is always taken from the level's bag list, so Drop(1, "i1", "Bag/Combine") sends
    /// "drop &lt;L1&gt;Bag/Items/i1 &lt;L1&gt;Bag/Combine".
    /// </summary>
    public static void Drop(int n, string slot, string target) => Run("drop " + L(n) + "Bag/Items/" + slot + " " + L(n) + target);

    public static string Text(string path) => World.Find(path).GetComponent<Text>().text;

    /// <summary>
    /// The null-conditional gives null instead of failing when the Image has no sprite.
    /// </summary>
    public static string Sprite(string path) => World.Find(path).GetComponent<Image>().sprite?.name;

    /// <summary>
    /// The trailing slash that prefix constants carry is trimmed, so Find(Col) reaches the
    /// collections panel itself.
    /// </summary>
    public static GameObject Find(string path) => World.Find(path.TrimEnd('/'));

    /// <summary>
    /// Shown is false when Scenes.Find gives null, because "== true" turns a null bool? into false.
    /// It is also false when the object or any of its parents is inactive.
    /// </summary>
    public static bool Shown(string path) => Scenes.Find(path.TrimEnd('/'))?.activeInHierarchy == true;

    /// <summary>
    /// A missing key reads as 0, and as null in SavedText, so a test can check a key the game never
    /// wrote.
    /// </summary>
    public static int Saved(string key) => ES3.Load(key, 0);

    public static string SavedText(string key) => ES3.Load<string>(key, null);

    // From the menu through the select page and the level panel; the level first slides to its middle page.
    public static void Start(int n)
    {
        // The order matters: the select page must show before a level button can be clicked, and
        // the level panel before its start button. The last wait of 0.45 covers the slide.
        Click(Ui + "Menu/StartBtn");
        Click(Select + "Page/Level" + n);
        Click(Select + "LevelPanel/StartBtn", 0.45f);
    }

    public static void PickBothHalves(int n)
    {
        // From the middle page, one Left slide reaches page 0 and one Right slide returns to page
        // 1. The player ends on the middle page with the bow and then the blade in the bag.
        Click(L(n) + "MoveCon/Left", 0.45f);
        Click(L(n) + "Game/Page0/Bow");
        Click(L(n) + "MoveCon/Right", 0.45f);
        Click(L(n) + "Game/Page1/Blade");
    }

    // The halves combined in the bag, the key used on the door on the right page; an ending clears the level
    // once its panel has faded in.
    public static void Escape(int n)
    {
        // The first drop moves the bow from i1 into the combining slot, and the blade moves up to
        // i1. The second drop of i1 combines the blade with the bow into the key, which lands in
        // i1 again.
        PickBothHalves(n);
        Drop(n, "i1", "Bag/Combine");
        Drop(n, "i1", "Bag/Combine");
        // From the middle page, one Right slide reaches page 2, where the door is.
        Click(L(n) + "MoveCon/Right", 0.45f);
        Drop(n, "i1", "Game/Page2/Door");
        // The 1.1 seconds cover the ending panel's fade, after which the level counts as cleared.
        World.Wait(1.1f);
    }

    // The trap on the middle page.
    public static void Die(int n) => Click(L(n) + "Game/Page1/Trap", 1.2f);

    // A node placed on a page of the level in play, as a level's author places one.
    public static T Node<T>(int n, string name, Action<T> set = null) where T : Component
    {
        // The node goes under page 1, the page a level starts on, so it can be clicked without
        // sliding.
        var go = World.Make(name, World.Find(L(n) + "Game/Page1").transform);
        go.AddComponent<NodeController>().NodeHasClickEvent = true;
        var part = go.AddComponent<T>();
        // The set action runs before World.Wake, so fields such as Level, itemIndex or ac are in
        // place when the object is woken.
        set?.Invoke(part);
        World.Wake(go);
        return part;
    }

    // What the bag's four slots show.
    public static string Bag(int n) =>
        string.Join(",", Enumerable.Range(1, 4).Where(i => Shown(L(n) + "Bag/Items/i" + i)).Select(i => Sprite(L(n) + "Bag/Items/i" + i)));
}

// One test for each thing a player does.
public class PlayerTests : IDisposable
{
    const string Ui = Host.Ui, Select = Host.Select, End = Host.End, Col = Host.Col;
    /// <summary>
    /// L1 is static readonly rather than const because its value comes from a method call.
    /// </summary>
    static readonly string L1 = Host.L(1);

    /// <summary>
    /// xUnit creates a new instance for every test and disposes it afterwards, so
    /// World.NoExceptions runs at the end of each test.
    /// </summary>
    public void Dispose() => World.NoExceptions();

    [Fact]
    public void StartGivesWayFromTheLoadingSceneToTheMenuAndStartsTheServices()
    {
        // With boot false the test loads scene 0 itself, so the loading panel's text can be read
        // before the menu takes over.
        World.Start(boot: false);
        FrameLoop.LoadScene(0);
        Assert.Equal("Loading...", Host.Text("Canvas/LoadPanel/InfoText"));
        // Once the menu shows, the loading scene's Canvas must be gone and the select page still
        // hidden.
        World.Until(() => Host.Shown(Ui + "Menu"), 5);
        Assert.Null(Scenes.Find("Canvas"));
        Assert.False(Host.Shown(Select));
        Assert.Contains("Log: TalkingDataGA.OnStart game default", World.Log);
        // The account line is matched only by its start and its end, so whatever lies between them
        // is free.
        Assert.Contains(World.Log, l => l.StartsWith("Log: TDGAAccount.SetAccountType") && l.EndsWith("ANONYMOUS"));
        Assert.Contains("Log: ASCSDK ShowBanner", World.Log);
    }

    [Fact]
    public void StartReadsTheNetworkTime()
    {
        World.Start();
        int asked = World.Log.IndexOf("Log: GettingTime");
        Assert.True(asked >= 0);
        // The search looks only at lines after the request's line. It parses everything past the
        // five-character "Log: " prefix as a date within one minute of the local clock.
        Assert.Contains(World.Log.Skip(asked), l => DateTime.TryParse(l.Substring(5), out var t) && Math.Abs((t - DateTime.Now).TotalMinutes) < 1);
        // The backup line must be absent and no dialog may show, so the first way of getting the
        // time has to succeed.
        Assert.DoesNotContain("Log: Use Backup Method To Get Time", World.Log);
        Assert.False(Host.Shown("UICanvas/Dialog"));
    }

    [Fact]
    public void MenuButtonsSwitchPanelsToggleTheGlassesAndExit()
    {
        World.Start();
        var glasses = World.Find(Ui + "Menu/bg/lyj").GetComponent<Animator>();
        // The glasses button turns the menu's animator on and off in turn.
        Host.Click(Ui + "Menu/GlassesBtn");
        Assert.True(glasses.enabled);
        Host.Click(Ui + "Menu/GlassesBtn");
        Assert.False(glasses.enabled);
        Host.Click(Ui + "Menu/StartBtn");
        Assert.True(Host.Shown(Select));
        Assert.False(Host.Shown(Ui + "Menu"));
        Host.Click(Select + "BackBtn");
        Assert.True(Host.Shown(Ui + "Menu"));
        Assert.False(Host.Shown(Select));
        Host.Start(1);
        Assert.True(Host.Shown(Ui + "GamePanel/Hud"));
        Assert.False(Host.Shown(Ui + "GamePanel/TipPanel"));
        Host.Click(Ui + "GamePanel/SetBtn");
        Host.Click(Ui + "GamePanel/SetPanel/MenuBtn");
        Assert.True(Host.Shown(Ui + "Menu"));
        Assert.False(Host.Shown(Ui + "GamePanel"));
        // Returning to the menu from the settings panel must empty the scene root, so the next
        // Start builds a fresh level instance.
        Assert.Equal(0, World.Find("SceneCanvas/SceneRoot").transform.childCount);

        Host.Start(1);
        Host.Node<CQHideSrtTipBtn>(1, "Hide");
        Host.Node<CQBackMenu>(1, "Back");
        Host.Click(L1 + "Game/Page1/Hide");
        // Clicking the Hide node turns off the whole game panel.
        Assert.False(Host.Shown(Ui + "GamePanel"));
        // the end-of-game routine: the menu, and the play buttons off for the next time the game panel shows
        Host.Click(L1 + "Game/Page1/Back");
        Assert.True(Host.Shown(Ui + "Menu"));
        foreach (var hidden in new[] { "Hud", "SetBtn", "TipBtn", "LevelText" })
        {
            Assert.False(World.Find(Ui + "GamePanel/" + hidden).activeSelf);
        }
        Host.Click(Ui + "Menu/ExitBtn");
        // Exit calls the SDK's exit and asks the frame loop to quit. Single then requires OnEnd to
        // be logged exactly once.
        Assert.Contains("Log: ASCSDK SDKExit", World.Log);
        Assert.True(FrameLoop.QuitRequested);
        // the scene ends with the quit, and with it the analytics session
        Assert.Single(World.Log, l => l == "Log: TalkingDataGA.OnEnd");
    }

    [Fact]
    public void SelectPageShowsLockedNextReachedAndClearedLevelsWithTheirEndingCounts()
    {
        World.Start();
        Host.Click(Ui + "Menu/StartBtn");
        string page = Select + "Page/Level";
        // a new save: 1 and 2 reached, 3 next, 4 and 5 locked; 1 to 3 new
        for (int n = 1; n <= 5; n++)
        {
            Assert.Equal(n > 3, Host.Shown(page + n + "/lock"));
            Assert.Equal(n <= 3, World.Find(page + n).GetComponent<Button>().enabled);
            Assert.Equal(n <= 3, Host.Shown(page + n + "/NewLevelLabel"));
            Assert.False(Host.Shown(page + n + "/Star"));
        }
        // A locked level's background is tinted, with a red channel of 0.4, and clicking it opens
        // no panel.
        Assert.Equal(0.4f, World.Find(page + "4/BG").GetComponent<Image>().color.r);
        Host.Click(page + "4");
        Assert.False(Host.Shown(Select + "LevelPanel"));
        Host.Click(Select + "BackBtn");

        // levels 1 and 2 passed before the page shows again: 1 to 4 reached, 5 next
        Host.Start(1);
        Host.Escape(1);
        // Next loads level 2 directly, so the two escapes run back to back.
        Host.Click(End + "Win/Next", 0.45f);
        Host.Escape(2);
        Host.Click(End + "Win/Menu");
        Host.Click(Ui + "Menu/StartBtn");
        Assert.False(Host.Shown(page + "4/lock"));
        Assert.False(Host.Shown(page + "5/lock"));
        Assert.True(World.Find(page + "5").GetComponent<Button>().enabled);
        // A level leaves NewLevels when it is started and the next level is added when one is
        // passed. Level 1 is dropped and 4 added, then 2 is dropped and 5 added, giving "3,4,5,".
        Assert.Equal("3,4,5,", Host.SavedText("NewLevels"));
        Assert.True(Host.Shown(page + "4/NewLevelLabel"));
        Assert.False(Host.Shown(page + "2/NewLevelLabel"));
        Assert.False(Host.Shown(page + "1/Star"));
        Host.Click(page + "1");
        // The schedule text reads endings found out of the level's total. The escape gave 1 of 2,
        // and the death below gives the second.
        Assert.Equal("1 / 2", Host.Text(Select + "LevelPanel/schedule"));

        Host.Click(Select + "LevelPanel/StartBtn", 0.45f);
        // Dying now finds the second ending, so the star should show on the next visit to the
        // page.
        Host.Die(1);
        Host.Click(End + "Die/Menu");
        Host.Click(Ui + "Menu/StartBtn");
        var star = World.Find(page + "1/Star").transform;
        Assert.True(star.gameObject.activeSelf);
        // The star shows once every ending is found, and its first child's sprite is named
        // "clear".
        Assert.Equal("clear", star.GetChild(0).GetComponent<Image>().sprite.name);
        // the badge pops in once
        Assert.True(star.localScale.x > 1.5f);
        World.Wait(0.7f);
        // The star starts scaled above 1.5 and is back at 1 after 0.7 seconds.
        Assert.Equal(1, star.localScale.x);
        Host.Click(page + "1");
        Assert.Equal("2 / 2", Host.Text(Select + "LevelPanel/schedule"));
        Host.Click(Select + "LevelPanel/CloseBtn");
        Host.Click(Select + "BackBtn");
        Host.Click(Ui + "Menu/StartBtn");
        // On a later visit the scale stays at 1, so the pop plays only the first time. The star
        // keeps its three children.
        Assert.Equal(1, star.localScale.x);
        Assert.Equal(3, star.childCount);
        // level 4 was locked when the page last showed
        Assert.True(World.Find(page + "4").GetComponent<Button>().enabled);
        Assert.Equal(1, World.Find(page + "4/BG").GetComponent<Image>().color.r);
    }

    [Fact]
    public void LevelPanelShowsTheLevelAndItsEndingsAndStartsIt()
    {
        World.Start();
        Host.Click(Ui + "Menu/StartBtn");
        Host.Click(Select + "Page/Level2");
        // The level number label and the "0 / 2" ending count are filled in from the clicked level
        // before it starts.
        Assert.Equal("2", Host.Text(Select + "LevelPanel/第几关"));
        Assert.Equal("0 / 2", Host.Text(Select + "LevelPanel/schedule"));
        Host.Click(Select + "LevelPanel/StartBtn");
        Assert.True(Host.Shown(Host.L(2) + "Game"));
        Assert.True(Host.Shown(Ui + "GamePanel"));
        Assert.False(Host.Shown(Select));
        Assert.Equal("2", Host.Text(Ui + "GamePanel/LevelText/Text"));
        // Starting level 2 takes it out of NewLevels, leaving 1 and 3. The start time is saved as
        // a parsable date under level2Start.
        Assert.Equal("1,3,", Host.SavedText("NewLevels"));
        Assert.True(DateTime.TryParse(Host.SavedText("level2Start"), out _));
    }

    [Fact]
    public void LevelsLoadRestartAndMoveOnWithNext()
    {
        World.Start();
        Host.Start(1);
        Host.Click(L1 + "MoveCon/Left", 0.45f);
        Host.Click(L1 + "Game/Page0/Bow");
        Host.Click(L1 + "MoveCon/Right", 0.45f);
        Host.Die(1);
        // Restart rebuilds the level after a death. The bow picked before dying is back on page 0,
        // the bag is empty, and the settings button shows again.
        Host.Click(End + "Die/Restart", 0.45f);
        Assert.False(Host.Shown(End));
        Assert.True(Host.Shown(L1 + "Game/Page0/Bow"));
        Assert.Equal("", Host.Bag(1));
        Assert.True(Host.Shown(Ui + "GamePanel/SetBtn"));
        Host.Escape(1);
        Host.Click(End + "Win/Next", 0.45f);
        // Next removes level 1's instance before level 2's shows.
        Assert.Null(Scenes.Find(L1 + "Game"));
        Assert.True(Host.Shown(Host.L(2) + "Game"));
        Assert.Equal("2", Host.Text(Ui + "GamePanel/LevelText/Text"));
        // A ShowSceneAction with Level 3 goes straight to level 3 on click, and the level label
        // follows.
        Host.Node<ShowSceneAction>(2, "Stairs", s => s.Level = 3);
        Host.Click(Host.L(2) + "Game/Page1/Stairs", 0.3f);
        Assert.True(Host.Shown(Host.L(3) + "Game"));
        Assert.Equal("3", Host.Text(Ui + "GamePanel/LevelText/Text"));
    }

    [Fact]
    public void BagPicksUpCombinesAndUsesTheKeyOnTheDoor()
    {
        World.Start();
        Host.Start(1);
        Host.PickBothHalves(1);
        Assert.Equal("Key bow 1,Key blade 1", Host.Bag(1));
        Assert.False(Host.Shown(L1 + "Game/Page0/Bow"));
        // The Get panel shows the last item picked, the blade, until it is clicked away.
        Assert.Equal("Key blade 1", Host.Sprite(L1 + "Bag/Get/Panel/Item"));
        // Picking an item saves its entry state as 1 under itemislock plus its index; the bow's
        // index is 0.
        Assert.Equal(1, Host.Saved("itemislock0"));
        Host.Click(L1 + "Bag/Get");
        Assert.False(Host.Shown(L1 + "Bag/Get"));
        Host.Drop(1, "i1", "Bag/Combine");
        // After the first drop the bow sits in i5, and the blade is the only item left in the four
        // slots.
        Assert.Equal("Key bow 1", Host.Sprite(L1 + "Bag/Items/i5"));
        Assert.Equal("Key blade 1", Host.Bag(1));
        Host.Drop(1, "i1", "Bag/Combine");
        Assert.Equal("Key 1", Host.Bag(1));
        Assert.False(Host.Shown(L1 + "Bag/Items/i5"));
        // Combining sets entry 2, the key, to state 1.
        Assert.Equal(1, Host.Saved("itemislock2"));
        // a poster only shows an item: its collection entry opens, the bag stays as it is
        Host.Node<CQONItemTuJian>(1, "Poster", p => p.itemIndex = 5);
        Host.Click(L1 + "Game/Page1/Poster");
        Assert.Equal(1, Host.Saved("itemislock5"));
        Assert.Equal("Key 1", Host.Bag(1));
        Host.Click(L1 + "MoveCon/Right", 0.45f);
        Host.Drop(1, "i1", "Game/Page2/Door");
        // Using the key on the door empties the bag and shows the winning ending.
        Assert.Equal("", Host.Bag(1));
        Assert.True(Host.Shown(End + "Win"));
    }

    [Fact]
    public void EndingsSaveOnceShowTheirPanelsClearTheLevelAndUnlockTheNext()
    {
        World.Start();
        Host.Start(1);
        Host.Die(1);
        Assert.True(Host.Shown(End + "Die"));
        Assert.False(Host.Shown(End + "Win"));
        Assert.Equal("Trapdoor 1", Host.Sprite(End + "Die/mask/结局图"));
        // A death hides the settings button, empties the scene root and saves endislock1 as 1.
        Assert.False(Host.Shown(Ui + "GamePanel/SetBtn"));
        Assert.Equal(0, World.Find("SceneCanvas/SceneRoot").transform.childCount);
        Assert.Equal(1, Host.Saved("endislock1"));
        // level1TotalMinutes reads 1, 2 and 3 after the three endings in this test.
        Assert.Equal(1, Host.Saved("level1TotalMinutes"));
        Host.Click(End + "Die/Restart", 0.45f);
        Host.Die(1);
        // a second death adds time but not the ending again
        Assert.Equal("-1,1", Host.SavedText("unlocked1"));
        Assert.Equal(2, Host.Saved("level1TotalMinutes"));
        Assert.Equal(0, Host.Saved("clear1"));

        Host.Click(End + "Die/Restart", 0.45f);
        Host.Escape(1);
        Assert.True(Host.Shown(End + "Win"));
        Assert.Equal("Escape 1", Host.Sprite(End + "Win/mask/结局图"));
        Assert.Equal(1, Host.Saved("endislock0"));
        // unlocked1 lists ending indices after a leading -1, in the order they were found, so the
        // escape appends 0.
        Assert.Equal("-1,1,0", Host.SavedText("unlocked1"));
        Assert.Equal(1, Host.Saved("clear1"));
        Assert.Equal(1, Host.Saved("IsPassedLevel1"));
        Assert.Equal(3, Host.Saved("level1TotalMinutes"));
        // nowlockLevel reaches 3 when level 1 is passed.
        Assert.Equal(3, Host.Saved("nowlockLevel"));
        Assert.Equal("2,3,4,", Host.SavedText("NewLevels"));
        // The analytics events carry the clear count and the value of level1TotalMinutes for level
        // 1.
        Assert.Contains("Log: TalkingDataGA.OnEvent 通关统计 {关卡1=1}", World.Log);
        Assert.Contains("Log: TalkingDataGA.OnEvent 时长统计 {关卡1=3}", World.Log);
        Assert.Contains("Log: TalkingDataGA.OnEvent 关卡1 {}", World.Log);
    }

    [Fact]
    public void HintsShowForTheLevelAndUnlockInOrderByVideoAlsoAfterDeath()
    {
        World.Start();
        Host.Start(1);
        string tips = Ui + "GamePanel/TipPanel/";
        Host.Click(Ui + "GamePanel/TipBtn");
        // Each hint text is the line 提示 followed by the level's hint.
        Assert.Equal("提示\nThe bow is on the left page.", Host.Text(tips + "Slots/Tip0/Text"));
        // Level 1 fills three slots, Tip0 to Tip2, and Tip3 stays hidden.
        Assert.True(Host.Shown(tips + "Slots/Tip2"));
        Assert.False(Host.Shown(tips + "Slots/Tip3"));
        // the second hint's cover is greyed until the first is open
        Host.Click(tips + "Slots/Tip1/Cover");
        Assert.False(Host.Shown(tips + "LookAD"));
        Host.Click(tips + "Slots/Tip0/Cover");
        // Watching the video opens the first hint: its cover goes and tipslevel1_0 is saved as 1.
        // After that, the second cover does open the video panel.
        Host.Click(tips + "LookAD/Watch");
        Assert.False(Host.Shown(tips + "Slots/Tip0/Cover"));
        Assert.Equal(1, Host.Saved("tipslevel1_0"));
        Host.Click(tips + "Slots/Tip1/Cover");
        Assert.True(Host.Shown(tips + "LookAD"));
        Host.Click(tips + "LookAD/Close");
        Host.Click(tips + "Close");

        Host.Die(1);
        // The death panel's Hint button opens the next closed hint, the second, and logs the video
        // event. The third hint stays closed.
        Host.Click(End + "Die/Hint");
        Assert.Equal("提示\nDrop the bow, then the blade, on the bag's combining slot.", Host.Text(End + "Die/Tip/Panel/Bg/Text"));
        Assert.Equal(1, Host.Saved("tipslevel1_1"));
        Assert.Equal(0, Host.Saved("tipslevel1_2"));
        Assert.Contains("Log: TalkingDataGA.OnEvent 激励视频 {}", World.Log);
    }

    [Fact]
    public void CollectionsShowEntriesByStateWithDetailPagingTabsAndTheNewDot()
    {
        World.Start();
        Host.Start(1);
        Host.PickBothHalves(1);
        Host.Click(Ui + "GamePanel/SetBtn");
        Host.Click(Ui + "GamePanel/SetPanel/MenuBtn");
        // The dot on the collection button shows once items have been found that no one has looked
        // at yet.
        Assert.True(Host.Shown(Ui + "Menu/CollectBtn/Dot"));
        Host.Click(Ui + "Menu/CollectBtn");
        Assert.True(Host.Shown(Col + "Ends"));
        Assert.False(Host.Shown(Col + "Items"));
        Host.Click(Col + "ItemTab");
        Assert.True(Host.Shown(Col + "Items"));
        Assert.False(Host.Shown(Col + "Ends"));
        string cells = Col + "Items/Pages/page0/", detail = Col + "Items/Detail/";
        // A grid page holds 15 cells. A found entry shows its sprite, a new one also shows a
        // label, and a locked one shows a cover with no sprite.
        Assert.Equal(15, Host.Find(cells).transform.childCount);
        Assert.Equal("Key bow 1", Host.Sprite(cells + "item0/mask/item"));
        Assert.True(Host.Shown(cells + "item1/label"));
        Assert.True(Host.Shown(cells + "item2/locked"));
        Assert.False(Host.Shown(cells + "item2/mask/item"));

        Host.Click(cells + "item1/mask/item");
        Assert.Equal("Key blade 1", Host.Sprite(detail + "bg/mask/Item"));
        Assert.Equal("The toothed end of a key.", Host.Text(detail + "TextBG/Text"));
        Assert.Equal("Key blade 1", Host.Text(detail + "Desc/Text"));
        Assert.False(Host.Shown(cells + "item1/label"));
        // While a detail is open, the panel's slideEnable is false; Close sets it back to true.
        Assert.False(Host.Find(Col).GetComponent<PanelController>().slideEnable);
        // Prev and Next step through entries by index. Entry 2 is still locked, so its detail
        // shows 未解锁 and hides Desc.
        Host.Click(detail + "Prev");
        Assert.Equal("Key bow 1", Host.Sprite(detail + "bg/mask/Item"));
        Host.Click(detail + "Next");
        Host.Click(detail + "Next");
        Assert.Equal("未解锁", Host.Text(detail + "TextBG/Text"));
        Assert.False(Host.Shown(detail + "Desc"));
        // a video gives the locked entry's hint, state 2, still covered in the grid
        Host.Click(detail + "ADBtn");
        // The video saves state 2 for entry 2, which shows its hint text and removes the video
        // button.
        Assert.Equal(2, Host.Saved("itemislock2"));
        Assert.Equal("Combine the two halves\nin the bag, level 1.", Host.Text(detail + "TextBG/Text"));
        Assert.False(Host.Shown(detail + "ADBtn"));
        Host.Click(detail + "Close");
        Assert.True(Host.Find(Col).GetComponent<PanelController>().slideEnable);
        Assert.True(Host.Shown(cells + "item2/locked"));

        Host.Click(Col + "Back");
        Host.Click(Ui + "Menu/StartBtn");
        Host.Click(Select + "BackBtn");
        // every found entry has been looked at
        Assert.False(Host.Shown(Ui + "Menu/CollectBtn/Dot"));
    }

    [Fact]
    public void GalleryShowsFoundItemsAndEndingsAndHintsForTheOthers()
    {
        World.Start();
        Host.Start(1);
        Host.PickBothHalves(1);
        Host.Die(1);
        Host.Click(End + "Die/Menu");
        Host.Click(Ui + "Menu/GalleryBtn");
        string items = Ui + "Gallery/Items/", ends = Ui + "Gallery/Ends/";
        Assert.Equal("Key bow 1", Host.Sprite(items + "Root/0/Icon"));
        Assert.True(Host.Shown(items + "Root/1/New"));
        // A locked item cell shows no icon, and clicking it opens no card.
        Assert.False(Host.Shown(items + "Root/2/Icon"));
        Host.Click(items + "Root/2");
        Assert.False(Host.Shown(items + "Show"));
        Host.Click(items + "Root/1");
        Assert.Equal("Key blade 1", Host.Sprite(items + "Show/Card/Image"));
        Assert.Equal("The toothed end of a key.", Host.Text(items + "Show/Card/Text"));
        // Viewing the card takes the New mark off that cell.
        Assert.False(Host.Shown(items + "Root/1/New"));
        Host.Click(items + "Show");

        Assert.Equal("Trapdoor 1", Host.Sprite(ends + "Root/1/Icon"));
        Assert.True(Host.Shown(ends + "Root/1/New"));
        Host.Click(ends + "Root/1");
        Assert.Equal("The floor gave way.", Host.Text(ends + "Show/Card/Text"));
        Assert.False(Host.Shown(ends + "Root/1/New"));
        // Viewing an ending saves newendislock plus its index as 1.
        Assert.Equal(1, Host.Saved("newendislock1"));
        Host.Click(ends + "Show");
        Host.Click(ends + "Root/0");
        // A locked ending opens a tip on how to reach it instead of a card.
        Assert.Equal("提示:\nOpen the door of level 1.", Host.Text(ends + "Tip/Panel/Text"));
        // what has been looked at is no longer new when the gallery opens again
        Host.Click(Ui + "Gallery/Back");
        Host.Click(Ui + "Menu/GalleryBtn");
        Assert.False(Host.Shown(ends + "Root/1/New"));
    }

    [Fact]
    public void MusicLoopsAndEffectsReuseIdleSourcesUntilStopped()
    {
        World.Start();
        var sound = World.Find("Sound");
        var music = sound.GetComponent<AudioSource>();
        Assert.Equal("music", music.clip.name);
        // The menu music plays on a looping source on the Sound object.
        Assert.True(music.loop && music.isPlaying);
        Host.Start(1);
        var bell = new AudioClip { name = "bell", length = 5 };
        Host.Node<CQPlayAudioClip>(1, "Bell", p => p.ac = bell);
        Host.Node<CQPauseAudioClip>(1, "Hush", p => p.ac = bell);
        // clicks are done at once, so one source serves them all
        Host.Click(L1 + "MoveCon/Left", 0.45f);
        Host.Click(L1 + "MoveCon/Right", 0.45f);
        // After the two arrow clicks, the Sound object holds the music source plus one effect
        // source.
        Assert.Equal(2, sound.GetComponents<AudioSource>().Length);
        SoundController.instance.EffectSoundVolume = 0.5f;
        Host.Click(L1 + "Game/Page1/Bell");
        Host.Click(L1 + "Game/Page1/Bell");
        var bells = sound.GetComponents<AudioSource>().Where(s => s.clip == bell).ToList();
        // The second bell is clicked while the first still plays, so each needs its own source.
        Assert.Equal(2, bells.Count);
        Assert.All(bells, s => Assert.True(s.isPlaying));
        // the effect volume scales what each effect asks for
        Assert.All(bells, s => Assert.Equal(0.5f, s.volume));
        Host.Click(L1 + "Game/Page1/Hush");
        Assert.All(bells, s => Assert.False(s.isPlaying));
        // Pausing the clip stops every source playing it and sets their volume to 0. The music
        // keeps playing.
        Assert.All(bells, s => Assert.Equal(0, s.volume));
        Assert.True(music.isPlaying);
    }

    [Fact]
    public void ArrowsSlideBetweenTheThreePages()
    {
        World.Start();
        Host.Start(1);
        var game = World.Find(L1 + "Game").transform;
        Assert.Equal(0, game.localPosition.x);
        Host.Click(L1 + "MoveCon/Left", 0.45f);
        // A Left slide moves the game to x 600 and shows page 0, and the Left arrow hides there.
        Assert.Equal(600, game.localPosition.x);
        Assert.False(Host.Shown(L1 + "MoveCon/Left"));
        Host.Click(L1 + "MoveCon/Right", 0.45f);
        Host.Click(L1 + "MoveCon/Right", 0.45f);
        // Two Right slides from page 0 move the game to x -600 and show page 2. The Right arrow
        // hides and the Left arrow shows.
        Assert.Equal(-600, game.localPosition.x);
        Assert.False(Host.Shown(L1 + "MoveCon/Right"));
        Assert.True(Host.Shown(L1 + "MoveCon/Left"));
    }

    [Fact]
    public void SmallPartsShowClickEffectsHitThresholdRandomEntriesAndTheInterstitial()
    {
        World.Start();
        var ui = World.Find("UICanvas").transform;
        var ripple = World.Make("Ripple", World.Make("Assets", null).transform);
        ripple.SetActive(true);
        var clicks = World.Make("Clicks", ui);
        clicks.AddComponent<GameMouseClick>().clickgo = ripple;
        World.Wake(clicks);
        // A drag and a click each add one ripple under Clicks. The drag's ripple sits at the
        // pointer's position.
        Host.Run("drag UICanvas/Panel/Menu 300 400");
        Assert.Equal(1, clicks.transform.childCount);
        Assert.Equal(new Vector3(300, 400, 0), clicks.transform.GetChild(0).position);
        Host.Click("UICanvas/Panel/Menu");
        Assert.Equal(2, clicks.transform.childCount);

        var shape = World.Make("Shape", ui);
        shape.AddComponent<Image>();
        shape.AddComponent<SetAlphaHitTestMinimumThreshold>().AlphaHitTestMinimumThreshold = 0.5f;
        World.Wake(shape);
        // After a short wait, the threshold has been copied onto the Image.
        World.Wait(0.05f);
        Assert.Equal(0.5f, shape.GetComponent<Image>().alphaHitTestMinimumThreshold);

        // shown again each time the collections open, one in three times
        var decor = World.Make("Decor", Host.Find(Col).transform);
        var gos = new[] { World.Make("A", decor.transform), World.Make("B", decor.transform) };
        decor.AddComponent<CQRandomActiveGo>().gos = gos;
        World.Wake(decor);
        // The loop runs at most 100 open-and-close rounds and stops once both objects are active.
        // Each opening shows them only some of the time, so a fixed single round could fail by
        // chance.
        for (int i = 0; i < 100 && !gos.All(g => g.activeSelf); i++)
        {
            // Program.Run is called with separate words and without waits, so the rounds pass
            // quickly.
            Program.Run("click", Ui + "Menu/CollectBtn");
            Program.Run("click", Col + "Back");
        }
        Assert.True(gos.All(g => g.activeSelf));

        var ad = World.Make("Ad", ui);
        ad.AddComponent<ShowIntersect>();
        World.Wake(ad);
        World.Wait(0.05f);
        // Woken, the interstitial part shows the ad, logs its event and switches its own object
        // off.
        Assert.Contains("Log: ASCSDK ShowInters", World.Log);
        Assert.Contains("Log: TalkingDataGA.OnEvent 显示插页广告 {}", World.Log);
        Assert.False(ad.activeSelf);
    }
}
