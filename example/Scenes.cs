/*
 * Builds everything the engine would otherwise load: named sprites for items and endings, five
 * inactive level prefabs under a holder kept across loads, and builders for the loading scene and
 * the main scene, registered with FrameLoop as scenes 0 and 1. Register must run before any scene
 * loads, because MainScene reads Items and Ends and each level registers its SceneInfo asset. The
 * builders wire components by public fields, by reflection through Set for fields that may be
 * private, and by Listener components for clicks that must follow prefab clones. Img names every
 * sprite after its object, so show prints it.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;
using Object = UnityEngine.Object;

// The engine's part of the start: the two scenes, the levels and the data the inspector would have set.
public static class Scenes
{
    /// <summary>
    /// Sizes Items to 15 and Ends to 10, and sets how many level prefabs, level buttons and level
    /// pages are built.
    /// </summary>
    public const int LevelCount = 5;
    /// <summary>
    /// Filled by Register; MainScene gives it to CQ, and Pick puts each level's two pickups from it
    /// on their images.
    /// </summary>
    public static Sprite[] Items;
    public static Sprite[] Ends;
    static Transform prefabs;

    // Level n holds items 3(n-1) and 3(n-1)+1, which combine into 3(n-1)+2; its endings are 2(n-1), the door,
    // and 2(n-1)+1, the trap. src/Data lists them in this order.
    public static void Register()
    {
        // i % 3 picks the prefix and i / 3 + 1 the level: item 7 gives "Key blade " + 3, the blade
        // of level 3.
        string[] items = { "Key bow ", "Key blade ", "Key " };
        Items = new Sprite[3 * LevelCount];
        Ends = new Sprite[2 * LevelCount];
        for (int i = 0; i < Items.Length; i++)
        {
            Items[i] = Sp(items[i % 3] + (i / 3 + 1));
        }
        for (int i = 0; i < Ends.Length; i++)
        {
            // Even indices are doors and odd ones traps: ending 5 is odd, 5 / 2 + 1 = 3, so it is
            // "Trapdoor 3".
            Ends[i] = Sp((i % 2 == 0 ? "Escape " : "Trapdoor ") + (i / 2 + 1));
        }
        // Prefabs are assets: kept over scene loads, and inactive so that nothing in them runs.
        var holder = new GameObject("Prefabs");
        holder.SetActive(false);
        Object.DontDestroyOnLoad(holder);
        prefabs = holder.transform;
        // Runs after prefabs is set, since Level parents each level root under it.
        for (int n = 1; n <= LevelCount; n++)
        {
            Level(n);
        }
        // These indices are the ones FrameLoop.LoadScene takes; Program loads scene 0 first.
        FrameLoop.RegisterScene(0, LoadingScene);
        FrameLoop.RegisterScene(1, MainScene);
    }

    // A text asset from src/Data, copied beside the program.
    public static TextAsset Text(string name)
    {
        // The path is relative to AppContext.BaseDirectory, not the working directory; a missing
        // file makes File.ReadAllText throw.
        return new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", name + ".txt")));
    }

    // An object by path from an active root, or from any active object named by the path's first part;
    // below that first part, inactive objects are found too.
    public static GameObject Find(string path)
    {
        // GameObject.Find only sees active objects, so a path through an inactive panel fails
        // here. For "UICanvas/Panel/SelectLevel" the first try returns null, i is 8, "UICanvas" is
        // found, and Transform.Find reaches the inactive SelectLevel below it.
        var go = GameObject.Find(path);
        int i = path.IndexOf('/');
        // A name with no '/' that is not found gets no second try and yields null.
        if (go != null || i < 0)
        {
            return go;
        }
        var root = GameObject.Find(path.Substring(0, i));
        var t = root == null ? null : root.transform.Find(path.Substring(i + 1));
        return t == null ? null : t.gameObject;
    }

    static void LoadingScene()
    {
        // The loading scene holds only a canvas, the StartSceneManager with its panel and text,
        // and the SceneContext.
        var canvas = Go("Canvas");
        canvas.AddComponent<Canvas>();
        var ssm = Go("StartSceneManager").AddComponent<StartSceneManager>();
        ssm.loadPanel = Img("LoadPanel", canvas.transform).gameObject;
        ssm.InfoText = Txt("InfoText", ssm.loadPanel.transform, "Loading...");
        Context(Go("SceneContext").AddComponent<StartInstaller>());
    }

    static void MainScene()
    {
        var world = Go("SceneCanvas");
        world.AddComponent<Canvas>();
        Go("SceneCamera", world.transform).AddComponent<Camera>();
        var ui = Go("UICanvas");
        ui.AddComponent<Canvas>();
        var panel = Go("Panel", ui.transform).transform;
        var black = Img("BlackScreen", ui.transform);
        // Fully transparent and no raycast target, so clicks pass through to the UI under it.
        black.color = new Color(0, 0, 0, 0);
        black.raycastTarget = false;
        // The GameSceneManager lives on the BlackScreen object, not on its own.
        var gsm = black.gameObject.AddComponent<GameSceneManager>();
        Set(gsm, "SceneRoot", Go("SceneRoot", world.transform));
        Set(gsm, "FeatureRoot", Go("FeatureRoot", world.transform));
        Set(gsm, "UIRoot", ui);
        // Each colour field gets two entries, set in pairs.
        gsm.color1 = new[] { new Color(0.8f, 0.7f, 0.6f), new Color(0.6f, 0.7f, 0.8f) };
        gsm.color2 = new[] { new Color(0.9f, 0.9f, 0.8f), new Color(0.8f, 0.9f, 0.9f) };
        // The Checkpoint is made in code with ChecksCount 1 and a unique IDRecorder whose ID is
        // "RemoveAds".
        gsm.removeAds = ScriptableObject.CreateInstance<Checkpoint>();
        gsm.removeAds.ChecksCount = 1;
        gsm.removeAds.ID = ScriptableObject.CreateInstance<IDRecorder>();
        gsm.removeAds.ID.ID = "RemoveAds";
        gsm.removeAds.ID.IsUnique = true;
        var tips = Go("TipsManager").AddComponent<TipsManager>();
        var cq = Go("CQ").AddComponent<CQ>();
        cq.items = Items;
        cq.ends = Ends;
        cq.itemts = Text("itemIndex");
        cq.endts = Text("endIndex");
        var sound = Go("Sound").AddComponent<SoundController>();
        sound.StartBackgroundMusicAudioClip = Clip("music");
        // Clips sit in acs in this order: click, pick up, win, die.
        sound.acs = new[] { Clip("click"), Clip("pick up"), Clip("win"), Clip("die") };
        // GameInstaller binds its GameSceneManager field as an instance, so the field must be set
        // before bindings are installed.
        Context(Go("SceneContext").AddComponent<GameInstaller>()).GameSceneManager = gsm;

        // Menu
        var menu = Go("Menu", panel).transform;
        gsm.menuPanel = menu.gameObject;
        Go("lyj", Go("bg", menu).transform).AddComponent<Animator>().enabled = false;
        Btn("StartBtn", menu, gsm.ShowSelectPanel);
        var collect = Btn("CollectBtn", menu).transform;
        var gallery = Btn("GalleryBtn", menu).transform;
        Btn("GlassesBtn", menu, gsm.LayjColor);
        Btn("ExitBtn", menu, gsm.ExitGame);
        // The counts are Items.Length (15) and Ends.Length (10); these dots are then handed to the
        // two galleries.
        var itemDot = Dot(collect, "itemislock", "newItemislock", Items.Length);
        var endDot = Dot(gallery, "endislock", "newendislock", Ends.Length);

        // Level select: a page of level buttons and the level panel
        var select = Go("SelectLevel", panel, false).transform;
        gsm.selectPanel = select.gameObject;
        var lpm = select.gameObject.AddComponent<LevelPanelManager>();
        // The page covers levels start to end, 1 to LevelCount.
        var page = Go("Page", select).AddComponent<CQLevelUnLock>();
        page.start = 1;
        page.end = LevelCount;
        page.clearlevelsprite = Sp("clear");
        page.clearlevelsprite_en = Sp("clear en");
        for (int n = 1; n <= LevelCount; n++)
        {
            // A copy per pass: the for variable is shared, so capturing n would make every button
            // open level 6 after the loop.
            int level = n;
            var b = Btn("Level" + n, page.transform, () => lpm.OnShowLevelPanelSelect(level)).transform;
            Img("BG", b);
            Txt("Text", b, n.ToString());
            Go("Star", b);
            Img("lock", b);
            Img("NewLevelLabel", b);
        }
        // Starts inactive; its StartBtn and CloseBtn both hide it again before their other calls.
        var levelPanel = Go("LevelPanel", select, false);
        Txt("第几关", levelPanel.transform);
        Txt("schedule", levelPanel.transform);
        Btn("BackBtn", select, gsm.ShowMenu);

        // Game panel: child 0 is the play HUD, child 2 the hint panel, both as ShowGamePanel switches them
        var game = Go("GamePanel", panel, false).transform;
        gsm.gamePanel = game.gameObject;
        var show = game.gameObject.AddComponent<ShowPanel>();
        // Created first and TipPanel third, so Hud is child 0 and TipPanel child 2 of GamePanel;
        // reordering these calls breaks that.
        gsm.gameGameObject = Go("Hud", game);
        gsm.setPanel = Go("SetPanel", game, false);
        var tipPanel = Go("TipPanel", game, false);
        gsm.levelText = Go("LevelText", game);
        Txt("Text", gsm.levelText.transform);
        // The lambdas read gsm.setPanel and tipPanel when clicked, after both are built.
        gsm.setBtn = Btn("SetBtn", game, () => show.OnShowPanelClick(gsm.setPanel)).gameObject;
        gsm.tipBtn = Btn("TipBtn", game, () => show.OnShowPanelClick(tipPanel)).gameObject;
        Btn("Close", gsm.setPanel.transform, () => gsm.setPanel.SetActive(false));
        // Listeners run in the order given: the set panel hides, then BackMenu runs.
        Btn("MenuBtn", gsm.setPanel.transform, () => gsm.setPanel.SetActive(false), gsm.BackMenu);
        var cqpm = tipPanel.AddComponent<CQTipPanelManager>();
        cqpm.ts = Text("tips");
        cqpm.root = Go("Slots", tipPanel.transform).transform;
        // Four hint slots, each with a text and a Cover button that calls LookAdClick.
        for (int i = 0; i < 4; i++)
        {
            var slot = Go("Tip" + i, cqpm.root).transform;
            Txt("Text", slot);
            Btn("Cover", slot, cqpm.LookAdClick);
        }
        var lookAd = Go("LookAD", tipPanel.transform, false);
        cqpm.lookADPanel = lookAd.transform;
        Btn("Watch", lookAd.transform, () => lookAd.SetActive(false), cqpm.lookAD);
        Btn("Close", lookAd.transform, () => lookAd.SetActive(false));
        Btn("Close", tipPanel.transform, () => tipPanel.SetActive(false));

        // Win and Die hide these and block the two buttons; the buttons that go on to play show them again.
        UnityAction reshow = () =>
        {
            foreach (var go in new[] { gsm.setBtn, gsm.tipBtn, gsm.levelText })
            {
                go.SetActive(true);
            }
            // The chained assignment turns raycastTarget back on for both buttons' images.
            gsm.setBtn.GetComponent<Image>().raycastTarget = gsm.tipBtn.GetComponent<Image>().raycastTarget = true;
        };
        // Hides the level panel, restores the HUD buttons, then starts the level.
        Btn("StartBtn", levelPanel.transform, () => levelPanel.SetActive(false), reshow, lpm.OnStartClick);
        Btn("CloseBtn", levelPanel.transform, () => levelPanel.SetActive(false), lpm.TrunOff);

        // Endings
        var end = Go("End", panel, false).transform;
        gsm.winOrDieRoot = end.gameObject;
        var win = Go("Win", end, false).transform;
        Img("结局图", Go("mask", win).transform);
        Btn("Next", win, reshow, gsm.NextBtn);
        Btn("Menu", win, gsm.BackMenu);
        var die = Go("Die", end, false).transform;
        // Only Die gets a CanvasGroup and the CQWinOrDiePanel with its hint button and tip.
        die.gameObject.AddComponent<CanvasGroup>();
        Img("结局图", Go("mask", die).transform);
        Btn("Restart", die, reshow, gsm.ResBtn);
        Btn("Menu", die, gsm.BackMenu);
        var wod = die.gameObject.AddComponent<CQWinOrDiePanel>();
        wod.cqpm = cqpm;
        wod.tipsManager = tips;
        Btn("Hint", die, wod.DieLookAd);
        wod.tip = Go("Tip", die, false);
        Txt("Text", Img("Bg", Img("Panel", wod.tip.transform).transform).transform);
        Btn("Close", wod.tip.transform, () => wod.tip.SetActive(false));

        // Collections: paged lists of items and endings
        var col = Go("Collections", panel, false);
        // PanelController keeps its default slideEnable of true.
        col.AddComponent<PanelController>();
        var cpc = col.AddComponent<CollectionsPanelChange>();
        cpc.itemBtn = Btn("ItemTab", col.transform, cpc.SwitchPanel).transform;
        cpc.endBtn = Btn("EndTab", col.transform, cpc.SwitchPanel).transform;
        // Both lists start inactive; isItem tells ItemList which data file and sprites it holds.
        cpc.ItemPanel = List("Items", col.transform, true).transform;
        cpc.EndPanel = List("Ends", col.transform, false).transform;
        Btn("Back", col.transform, () => col.SetActive(false));
        // The collect button is built earlier with no calls, so opening the panel is added here
        // once the panel exists.
        collect.GetComponent<Button>().onClick.AddListener(() => col.SetActive(true));

        // Gallery of items and endings
        var gal = Go("Gallery", panel, false);
        // The gallery's dot is the one made for the matching menu button.
        gsm.ipm = Gallery<ItemPanelManager>("Items", gal.transform, "items", itemDot);
        var epm = Gallery<EndPanelManager>("Ends", gal.transform, "ends", endDot);
        epm.tipRoot = Go("Tip", epm.transform, false).transform;
        Img("Bg", epm.tipRoot);
        Txt("Text", Btn("Panel", epm.tipRoot, () => epm.tipRoot.gameObject.SetActive(false)).transform);
        Btn("Back", gal.transform, () => gal.SetActive(false));
        gallery.GetComponent<Button>().onClick.AddListener(() => gal.SetActive(true));

        // Dialogs: messages, two choices, an image
        var message = Go("Message", panel, false).transform;
        // GamePanelManager sits on the UI canvas and takes the inactive Message panel.
        ui.AddComponent<GamePanelManager>().messagePanel = message;
        Txt("Text", message);
        Btn("Close", message, () => message.gameObject.SetActive(false));
        // Dialog and ImageDialog start active; ImageMessageController hides itself in Start.
        var dialog = Go("Dialog", ui.transform).AddComponent<MessageController>();
        dialog.MessageText = Txt("Text", dialog.transform);
        dialog.Button1 = Btn("A", dialog.transform);
        dialog.Button1Text = Txt("Text", dialog.Button1.transform);
        dialog.Button2 = Btn("B", dialog.transform);
        dialog.Button2Text = Txt("Text", dialog.Button2.transform);
        var imageDialog = Go("ImageDialog", ui.transform).AddComponent<ImageMessageController>();
        imageDialog.MessageText = Txt("Text", imageDialog.transform);
        imageDialog.Image = Img("Image", imageDialog.transform);
        imageDialog.Button = Btn("OK", imageDialog.transform);
    }

    // One level: three pages under Game, the bag, and MoveCon with the arrows.
    public static SceneInfo Level(int n)
    {
        // For n = 2: bow = 3, blade = 4, key = 5, matching the layout Register describes.
        int bow = 3 * (n - 1), blade = bow + 1, key = bow + 2;
        var root = Go("Level" + n, prefabs).transform;
        var game = Go("Game", root).transform;
        var pages = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            pages[i] = Go("Page" + i, game).transform;
            // Pages sit at x = -600, 0 and 600.
            pages[i].localPosition = new Vector3(600 * (i - 1), 0, 0);
        }
        Pick(pages[0], "Bow", bow, 0);
        Pick(pages[1], "Blade", blade, 1);
        // The trap node is on page 1; for n = 2 its CQDie ending index is 2 · 1 + 1 = 3.
        var trap = Node(Img("Trap", pages[1]).gameObject, 1);
        trap.gameObject.AddComponent<CQDie>().tujianIndex = 2 * (n - 1) + 1;
        var exit = Go("Exit", pages[2]);
        var exitNode = exit.AddComponent<NodeController>();
        // The exit's CQWin ending is 2(n-1), 2 for level 2; its NodeController is what the door
        // triggers.
        exit.AddComponent<CQWin>().tujianIndex = 2 * (n - 1);
        var door = Img("Door", pages[2]).gameObject;
        // The collider makes the door a drop target; a dragged copy's collider meeting it sends
        // OnTriggerEnter2D.
        door.AddComponent<Collider2D>();
        var use = door.AddComponent<CQUseItem>();
        // the other six take an item too; left at 0 they would take item 0
        use.itemIndex = use.itemIndex2 = use.itemIndex3 = use.itemIndex4 = key;
        use.itemIndex5 = use.itemIndex6 = use.itemIndex7 = key;
        use.daishiyongcishu = 1;
        // The door takes the key only while page 2 is shown.
        use.checkPage = true;
        use.usePageIndex = 2;
        use.ActionAfterFinish = exitNode;

        var bag = Go("Bag", root);
        var con = bag.AddComponent<BagCon>();
        // Floor and Wall sit under Game, not under Bag.
        con.dimian = Go("Floor", game).AddComponent<SpriteRenderer>();
        con.qiangbi = new[] { Go("Wall", game).AddComponent<SpriteRenderer>() };
        con.qiangjiao = new SpriteRenderer[0];
        // One combine recipe: bow, blade and key, in that order; the other two are empty arrays,
        // not null.
        con.hecheng1 = new[] { bow, blade, key };
        con.hecheng2 = con.hecheng3 = new int[0];
        con.bagRoot = Go("Items", bag.transform).transform;
        con.BagRoot = bag;
        // Five slots i1 to i5; only i5 is marked isHeChengItem.
        for (int i = 1; i <= 5; i++)
        {
            var slot = Img("i" + i, con.bagRoot);
            slot.gameObject.AddComponent<BagItem>().isHeChengItem = i == 5;
            // the copy that follows the pointer; its collider is what a drop target's trigger meets
            Img("Drag", slot.transform, false).gameObject.AddComponent<Collider2D>();
        }
        Img("Combine", bag.transform).gameObject.AddComponent<CQBagHeCheng>().isHCItem = true;
        var get = Go("Get", bag.transform, false);
        con.getRoot = get.transform;
        var popup = Img("Panel", get.transform).transform;
        Img("Bg", popup);
        Img("Item", popup);
        // Clicking the popup calls get.SetActive: Listener sees a bool parameter and Number 0, so
        // it passes false and hides it.
        Listen(get, get, "SetActive", 0);

        var move = Go("MoveCon", root);
        con.moveConRoot = move;
        var gmc = move.AddComponent<GameMoveCon>();
        gmc.gameRoot = game;
        // MoveBtn gets -1 or 1 if it takes an int, or true for both if it takes a bool.
        gmc.leftBtn = Arrow("Left", gmc, -1);
        gmc.rightBtn = Arrow("Right", gmc, 1);

        // A ScriptableObject made in code and registered under "Data/Levels/Level" + n.
        var info = ScriptableObject.CreateInstance<SceneInfo>();
        info.name = "Level" + n;
        info.Level = n;
        info.SceneGo = root.gameObject;
        FrameLoop.RegisterAsset("Data/Levels/Level" + n, info);
        return info;
    }

    static void Pick(Transform page, string name, int item, int pageIndex)
    {
        var image = Img(name, page);
        // Replaces the sprite Img named after the object with the level's item sprite.
        image.sprite = Items[item];
        Node(image.gameObject, pageIndex).gameObject.AddComponent<CQGetItem>().itemIndex = item;
        // The pickup lists itself, so its ActivationAction deactivates the image it sits on.
        image.gameObject.AddComponent<ActivationAction>().DeactivateGos.Add(image.gameObject);
    }

    // A node the player clicks, only while its page is shown.
    static NodeController Node(GameObject go, int pageIndex)
    {
        var node = go.AddComponent<NodeController>();
        node.NodeHasClickEvent = true;
        node.checkPage = true;
        node.usePageIndex = pageIndex;
        return node;
    }

    static GameObject Arrow(string name, GameMoveCon gmc, int step)
    {
        var arrow = Img(name, gmc.transform).gameObject;
        Img("Arrow", arrow.transform);
        // A Listener, not a lambda, so each clone of the level prefab moves its own GameMoveCon.
        Listen(arrow, gmc, "MoveBtn", step);
        return arrow;
    }

    static ItemList List(string name, Transform parent, bool isItem)
    {
        var list = Go(name, parent, false).AddComponent<ItemList>();
        list.isItem = isItem;
        list.panel = parent;
        // ItemList takes every line as an entry, so it gets the file without its header line
        var text = Text(isItem ? "items" : "ends").text;
        // With no '\n' IndexOf gives -1, so Substring(0) keeps the whole text.
        list.itemsListTxt = new TextAsset(text.Substring(text.IndexOf('\n') + 1));
        list.itemsRoot = Go("Pages", list.transform).transform;
        list.indexRoot = Go("Index", list.transform).transform;
        list.defPage = Img("PageDot", list.transform, false).gameObject;
        list.itemBgSp = Sp("cell");
        list.lockedItemSp = Sp("locked");
        list.newLabelSp = Sp("new");
        list.sideSp = Sp("frame");
        list.itemScale = Vector3.one;
        // The chained assignment sets both sizes to 120 × 120.
        list.maskSize = list.itemSize = new Vector2(120, 120);
        var detail = Go("Detail", list.transform, false).transform;
        list.itemDetail = detail;
        Img("Item", Go("mask", Go("bg", detail).transform).transform);
        Txt("Text", Go("TextBG", detail).transform);
        Txt("Text", Go("Desc", detail).transform);
        // Declared first so the lambda can refer to the button assigned on the next line.
        Button ad = null;
        ad = Btn("ADBtn", detail, () => list.PlayAD(ad.transform));
        Btn("Prev", detail, list.PreItemClick);
        Btn("Next", detail, list.NextItemClick);
        Btn("Close", detail, list.TrunOffDetailPanel);
        return list;
    }

    // ItemPanelManager or EndPanelManager: the entry template is root's child 0, the code skips it.
    static T Gallery<T>(string name, Transform parent, string data, CQCheckNewItem dot) where T : MonoBehaviour
    {
        var panel = Go(name, parent).AddComponent<T>();
        var root = Go("Root", panel.transform).transform;
        var entry = Img("Entry", root, false).gameObject;
        Img("Frame", entry.transform);
        Img("Icon", entry.transform);
        Img("New", entry.transform);
        // Click gets entry.transform as Arg unless its parameter is int or bool; in a clone that
        // reference is the clone's.
        Listen(entry, panel, "Click", 0, entry.transform);
        var shown = Btn("Show", panel.transform).gameObject;
        // Btn builds it active; it is hidden at once and hides itself again when clicked.
        shown.SetActive(false);
        shown.GetComponent<Button>().onClick.AddListener(() => shown.SetActive(false));
        var card = Go("Card", shown.transform).transform;
        Img("Image", card);
        Txt("Text", card);
        // Set throws when the type has no field of that name, since GetField then returns null.
        Set(panel, "ts", Text(data));
        Set(panel, "item", entry);
        Set(panel, "root", root);
        Set(panel, "showRoot", shown.transform);
        Set(panel, "cni", dot);
        return panel;
    }

    static CQCheckNewItem Dot(Transform button, string key, string newKey, int count)
    {
        var dot = button.gameObject.AddComponent<CQCheckNewItem>();
        dot.saveKey1 = key;
        dot.saveKey2 = newKey;
        dot.count = count;
        dot.lockGo = Img("Dot", button).gameObject;
        return dot;
    }

    static T Context<T>(T installer) where T : MonoInstaller
    {
        // Adds the SceneContext beside the installer and lists it, so the container is built from
        // its bindings.
        installer.gameObject.AddComponent<SceneContext>().Installers.Add(installer);
        return installer;
    }

    static GameObject Go(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent);
        }
        // Activity is set after parenting, so a child made active under an inactive parent stays
        // inactive in the hierarchy.
        go.SetActive(active);
        return go;
    }

    static Image Img(string name, Transform parent, bool active = true)
    {
        var image = Go(name, parent, active).AddComponent<Image>();
        // Every image's sprite is named after its object unless replaced, as Pick does.
        image.sprite = Sp(name);
        return image;
    }

    static Text Txt(string name, Transform parent, string text = "")
    {
        var t = Go(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Button Btn(string name, Transform parent, params UnityAction[] calls)
    {
        var button = Img(name, parent).gameObject.AddComponent<Button>();
        // Listeners are added in argument order, which is the order a click calls them.
        foreach (var call in calls)
        {
            button.onClick.AddListener(call);
        }
        return button;
    }

    static void Listen(GameObject go, Object target, string method, int number, Object arg = null)
    {
        var listener = go.AddComponent<Listener>();
        listener.Target = target;
        listener.Method = method;
        listener.Number = number;
        listener.Arg = arg;
    }

    // A field the inspector sets, public or [SerializeField] private.
    static void Set(object target, string field, object value)
    {
        var flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
        target.GetType().GetField(field, flags).SetValue(target, value);
    }

    static Sprite Sp(string name)
    {
        return new Sprite { name = name };
    }

    static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }
}

// A click listener kept in the object's fields, as the inspector keeps a Button's: cloned with a prefab,
// it calls the clone's own objects with its argument, where a lambda added in code would still call the prefab's.
public class Listener : MonoBehaviour, IPointerClickHandler
{
    public Object Target;
    public string Method;
    public int Number;
    public Object Arg;

    public void OnPointerClick(PointerEventData eventData)
    {
        // GetMethod with only a name finds public methods and throws if the name is overloaded.
        var method = Target.GetType().GetMethod(Method);
        var p = method.GetParameters();
        var type = p.Length == 0 ? null : p[0].ParameterType;
        // Int parameters get Number, bool ones get Number != 0, any other gets Arg; a method with
        // no parameters gets none.
        object arg = type == typeof(int) ? Number : type == typeof(bool) ? (object)(Number != 0) : Arg;
        method.Invoke(Target, p.Length == 0 ? null : new[] { arg });
    }
}
