/*
 * Checks how nodes behave when the player acts on them. Each test builds NodeController objects on
 * level 1's shown page, gives them checks and actions, wakes them through World, then clicks,
 * drags or waits and asserts on what changed. Every node made by Node gets an ActivationAction
 * whose first object is a hidden lamp, so a lit lamp records that its complete branch ran, and
 * Probe adds an incomplete child that hides that lamp again. Top-level nodes collect in made until
 * Wake, so all their parts must be added first. xUnit builds a new instance for each test, so each
 * one starts from World.Start and World.Play and ends with World.NoExceptions through Dispose.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

// Nodes built on level 1's shown page, clicked as the player clicks.
public class NodeTests : System.IDisposable
{
    /// <summary>
    /// The shown page. Its parent is the Game object whose x position the slide asserts read, and
    /// that object's parent holds MoveCon with the arrows.
    /// </summary>
    readonly Transform page;
    /// <summary>
    /// Top-level nodes not yet woken. Wake empties it, so a later Wake only wakes nodes made after
    /// the earlier one.
    /// </summary>
    readonly List<NodeController> made = new List<NodeController>();

    public NodeTests()
    {
        World.Start();
        page = World.Play().Find("Game/Page1");
    }

    public void Dispose() => World.NoExceptions();

    /// <summary>
    /// Plain objects start inactive unless asked, so lamps begin unlit and a Needs check on such an
    /// object sees it hidden.
    /// </summary>
    GameObject Go(string name, bool active = false)
    {
        var go = World.Make(name, page);
        go.SetActive(active);
        return go;
    }

    static T Add<T>(NodeController node) where T : Component => node.gameObject.AddComponent<T>();

    // A node whose complete branch shows its lamp; parts are added before Wake.
    NodeController Node(string name, bool click = true, Transform parent = null)
    {
        var node = World.Make(name, parent ?? page).AddComponent<NodeController>();
        // Nodes made with click false are not clicked themselves; here they are children,
        // callbacks or parallel nodes run from other nodes.
        node.NodeHasClickEvent = click;
        // run by another node's action while that one runs: it waits its turn
        node.ExecuteType = click ? default : CommandHandler.ExecuteType.AddToQueue;
        // The lamp comes from Go, so it starts inactive and sits under the page, not under the
        // node.
        Add<ActivationAction>(node).ActivateGos.Add(Go(name + "Lamp"));
        // Nodes made under a parent stay out of made, so Wake touches only top-level nodes.
        if (parent == null)
        {
            made.Add(node);
        }
        return node;
    }

    // Its incomplete branch hides the lamp again, so the lamp shows whether its checks passed.
    NodeController Probe(string name)
    {
        var node = Node(name);
        // Off is unclickable and so queued behind Probe's own actions; its DeactivateGos will hold
        // the parent's lamp.
        var off = Node("Off", false, node.transform);
        // Made active because the parallel test expects an inactive child, like its Gone node, to
        // be skipped.
        off.gameObject.SetActive(true);
        off.GetComponent<ActivationAction>().DeactivateGos.Add(Lamp(node));
        node.IncompleteChildNodes.Add(off);
        return node;
    }

    /// <summary>
    /// The lamp is the first object ActivationAction activates, the one Node added.
    /// </summary>
    static GameObject Lamp(NodeController node) => node.GetComponent<ActivationAction>().ActivateGos[0];

    static bool Lit(NodeController node) => Lamp(node).activeSelf;

    // Wakes the nodes made so far.
    void Wake()
    {
        made.ForEach(n => World.Wake(n.gameObject));
        made.Clear();
    }

    /// <summary>
    /// Clicks with World.Click's second argument set to 0.15, then reports the node's lamp; for a
    /// Probe that is true only when its checks passed.
    /// </summary>
    static bool Click(NodeController node)
    {
        World.Click(node.gameObject, 0.15f);
        return Lit(node);
    }

    /// <summary>
    /// The first test expects this check to pass while active is active and to fail while it is
    /// hidden; the empty InactiveGo list adds no further condition.
    /// </summary>
    static void Needs(NodeController node, GameObject active)
    {
        var check = Add<ActivationCheck>(node);
        check.ActiveGo = new List<GameObject> { active };
        check.InactiveGo = new List<GameObject>();
    }

    [Fact]
    public void ClickRunsCompleteBranchIfAllOrAnyOrNoChecksPassElseIncomplete()
    {
        // All and Any each get one check on an active object and one on an inactive one, so one
        // passes and one fails; None has no checks at all.
        var all = Probe("All");
        all.NeedAllComplete = true;
        var any = Probe("Any");
        foreach (var node in new[] { all, any })
        {
            Needs(node, Go("On", true));
            Needs(node, Go("Off"));
        }
        var none = Probe("None");
        Wake();
        // All needs every check, so its incomplete branch runs: Off hides All's lamp and lights
        // its own.
        Assert.False(Click(all));
        Assert.True(Lit(all.IncompleteChildNodes[0]));
        // Any needs just one passing check, and None has nothing that could fail.
        Assert.True(Click(any));
        Assert.True(Click(none));
    }

    [Fact]
    public void ParallelNodesRunByTheirFlagsAndActiveChildrenAfterTheActions()
    {
        // Flash is shown by the root's TempActiveAction and hidden again after its InactiveDelay
        // of 300.
        var flash = Go("Flash");
        var root = Node("Root");
        var temp = Add<TempActiveAction>(root);
        temp.gos = new[] { flash };
        temp.InactiveDelay = 300;
        var onComplete = Node("P1", false);
        var onIncomplete = Node("P2", false);
        // P1 acts only on completion and P2 only on failure; the root has no checks, so only P1
        // should light.
        root.ParallelActingNodes.Add(new NodeController.ParallelNode { Controller = onComplete, ActingOnComplete = true });
        root.ParallelActingNodes.Add(new NodeController.ParallelNode { Controller = onIncomplete, ActingOnIncomplete = true });
        var child = Node("Child", false);
        var gone = Node("Gone", false);
        root.CompleteChildNodes.AddRange(new[] { child, gone });
        Wake();
        // Deactivated after Wake and before the click, so the root is expected to skip it.
        gone.gameObject.SetActive(false);
        World.Click(root.gameObject, 0.1f);
        Assert.True(flash.activeSelf);
        Assert.True(Lit(onComplete));
        Assert.False(Lit(onIncomplete));
        // Children wait for the actions: Child is still unlit right after the click while Flash is
        // shown.
        Assert.False(Lit(child));
        World.Until(() => Lit(child));
        // By the time Child lights, the TempActiveAction has finished and hidden Flash again.
        Assert.False(flash.activeSelf);
        Assert.False(Lit(gone));
    }

    [Fact]
    public void PasswordChecksReadTheShownTextAndSprite()
    {
        var code = Go("Code").AddComponent<Text>();
        var dial = Go("Dial").AddComponent<Image>();
        var safe = Probe("Safe");
        safe.NeedAllComplete = true;
        // TextCheck is expected to compare the Text's shown string with CorrectText and
        // SpriteCheck the Image's sprite with CorrectSprite; NeedAllComplete makes Safe need both.
        var text = Add<TextCheck>(safe);
        text.text = code;
        text.CorrectText = "1234";
        var sprite = Add<SpriteCheck>(safe);
        sprite.image = dial;
        sprite.CorrectSprite = new Sprite();
        Wake();
        // Only the code is right here, so Safe still fails until the dial shows the correct
        // sprite.
        code.text = "1234";
        Assert.False(Click(safe));
        dial.sprite = sprite.CorrectSprite;
        Assert.True(Click(safe));
    }

    [Fact]
    public void ClickOrderKeepsTheLastMaxCountAndChecksOrderPrefixIncludeAndExclude()
    {
        var safe = Probe("Safe");
        var order = Add<ClickOrderCheck>(safe);
        // The order keeps at most the last 3 clicks of A to D and is correct only as A, B, C.
        order.MaxCount = 3;
        var b = new List<GameObject>();
        foreach (var name in new[] { "A", "B", "C", "D" })
        {
            var button = Node(name);
            Add<AddClickOrderAction>(button).clickOrderCheck = order;
            b.Add(button.gameObject);
        }
        var clear = Node("Clear");
        Add<ClearClickOrderAction>(clear).clickOrderCheck = order;
        order.CorrectOrder = b.GetRange(0, 3);
        // Prefix passes while the kept clicks begin the correct order. Mix passes while A and B
        // are both kept and D is not.
        var prefix = Probe("Prefix");
        Add<FollowClickOrderCheck>(prefix).clickOrderCheck = order;
        var mix = Probe("Mix");
        var include = Add<IncludeExcludeClickOrderCheck>(mix);
        include.clickOrderCheck = order;
        include.IncludeGos = b.GetRange(0, 2);
        include.ExcludeGos = b.GetRange(3, 1);
        include.NeedIncludeAll = true;
        Wake();
        // Clicks D, A, B. The kept order D, A, B is not the correct one, is no prefix of it and
        // holds the excluded D, so all three probes fail.
        foreach (var i in new[] { 3, 0, 1 })
        {
            World.Click(b[i], 0.15f);
        }
        Assert.False(Click(safe));
        Assert.False(Click(prefix));
        Assert.False(Click(mix));
        // a fourth click drops D
        World.Click(b[2], 0.15f);
        // Now A, B, C: the correct order, a prefix of itself, and A and B without D.
        Assert.True(Click(safe));
        Assert.True(Click(prefix));
        Assert.True(Click(mix));
        // Clear empties the order, so after clicking A it holds just A. That is a prefix but not
        // the full order, and Mix fails because B is missing.
        Click(clear);
        World.Click(b[0], 0.15f);
        Assert.False(Click(safe));
        Assert.True(Click(prefix));
        Assert.False(Click(mix));
        // With NeedIncludeAll off, one included object is enough, and A is there.
        include.NeedIncludeAll = false;
        Assert.True(Click(mix));
    }

    [Fact]
    public void CheckpointFiresOnEachNewKeyOnceCompleteAndCheckpointCheckInverts()
    {
        // The asserts expect Levers to be complete once keys 0 and 1 have both been checked.
        var levers = SaveTests.Checkpoint("Levers", 2);
        int fired = 0;
        levers.CompleteAction += () => fired++;
        var done = Probe("Done");
        var notDone = Probe("NotDone");
        foreach (var node in new[] { done, notDone })
        {
            var check = Add<CheckpointCheck>(node);
            check.checkpoints = new List<Checkpoint> { levers };
            // Set only on NotDone, which the asserts expect to pass exactly while Done fails.
            check.检测未完成 = node == notDone;
        }
        var keys = new NodeController[3];
        for (int i = 0; i < 3; i++)
        {
            keys[i] = Node("Key" + i);
            var action = Add<CheckCheckpointAction>(keys[i]);
            action.checkpoint = new[] { levers };
            action.Key = i;
        }
        Wake();
        // One key of two: not complete yet.
        Click(keys[0]);
        Assert.False(Click(done));
        Assert.True(Click(notDone));
        Click(keys[1]);
        Assert.True(Click(done));
        Assert.False(Click(notDone));
        // Key 1 again adds nothing new, so the count stays at the one firing from when key 1 first
        // completed Levers; the new key 2 fires it a second time.
        Click(keys[1]);
        Assert.Equal(1, fired);
        Click(keys[2]);
        Assert.Equal(2, fired);
    }

    [Fact]
    public void ObjectActionsChangeWhatTheNodeNames()
    {
        var node = Node("Panel");
        var gone = Go("Gone", true);
        // The listener hides Gone when the node runs.
        Add<UnityEventAction>(node).events = new UnityEvent();
        node.GetComponent<UnityEventAction>().events.AddListener(() => gone.SetActive(false));
        var mover = Go("Mover");
        // A 0.2 long tween of Mover towards local (0, 100, 0), started by
        // PlayDoTweenAnimationAction.
        var tween = mover.AddComponent<DG.Tweening.DOTweenAnimation>();
        tween.duration = 0.2f;
        tween.endValueV3 = new Vector3(0, 100, 0);
        Add<PlayDoTweenAnimationAction>(node).Go = mover;
        // Blink is hidden at once and is expected back after InactiveDelay 200, within the later
        // 0.4 wait.
        var disable = Add<TempDisableAction>(node);
        disable.gos = new[] { Go("Blink", true) };
        disable.InactiveDelay = 200;
        // moveTo 2 is expected to leave the Game object at x -600, and CqConOff to switch off the
        // arrows.
        Add<CQAniMoveMap>(node).moveTo = 2;
        Add<CqConOff>(node);
        // Mover is not in made, so it is woken on its own.
        World.Wake(mover);
        Wake();
        // the level's own slide to page 1 must be over, or it overrides the move
        World.Wait(0.4f);
        World.Click(node.gameObject, 0.1f);
        Assert.False(disable.gos[0].activeSelf);
        World.Wait(0.4f);
        Assert.True(disable.gos[0].activeSelf);
        Assert.False(gone.activeSelf);
        Assert.Equal(new Vector3(0, 100, 0), mover.transform.localPosition);
        // The page's parent is the Game object that slides between pages.
        var game = page.parent;
        Assert.Equal(-600, game.localPosition.x);
        // moving is switched off: the left arrow does nothing
        World.Click(game.parent.Find("MoveCon/Left").gameObject, 0.5f);
        Assert.Equal(-600, game.localPosition.x);
    }

    [Fact]
    public void FlowActionsChooseTheNextNode()
    {
        // a node with no completion behaviour ends at once: its child runs, and so do later clicks
        var blank = Node("Blank");
        Add<HHH>(blank);
        var after = Node("After", false);
        blank.CompleteChildNodes.Add(after);
        var yes = Node("Yes", false);
        var no = Node("No", false);
        // Flag comes from Go, so it is inactive, and the asserts expect the else node No to run.
        var branch = Node("If");
        var ifElse = Add<CQIFELSE>(branch);
        ifElse.target = Go("Flag");
        ifElse.ifFinish = yes;
        ifElse.elseFinish = no;
        var on = Node("On", false);
        var off = Node("OffNode", false);
        var toggle = Node("Toggle");
        // Toggle is expected to run On after its first click and OffNode after its second.
        Add<CQONOFF>(toggle).onAfterFinish = on;
        toggle.GetComponent<CQONOFF>().offAfterFinish = off;
        var first = Node("First", false);
        var finished = Node("Finished", false);
        var steps = Node("Steps");
        var step = Add<StepAction>(steps);
        var firstDone = SaveTests.Checkpoint("First", 1);
        // A single step: the first click runs First, and once the checkpoint First is checked, the
        // next click runs Finished instead.
        step.Steps = new List<StepAction.Step> { new StepAction.Step { Action = first, FinishCheckPoints = new List<Checkpoint> { firstDone } } };
        step.AllCompleteAction = finished;
        Wake();
        Click(blank);
        World.Until(() => Lit(after));
        Click(branch);
        Assert.True(Lit(no));
        Assert.False(Lit(yes));
        Click(toggle);
        Assert.True(Lit(on));
        Click(toggle);
        Assert.True(Lit(off));
        Click(steps);
        Assert.True(Lit(first));
        Assert.False(Lit(finished));
        // Checks key 0, which the asserts expect to complete the checkpoint made with 1.
        firstDone.Check(0);
        Click(steps);
        Assert.True(Lit(finished));
    }

    [Fact]
    public void BlackScreenRunsOneSequenceWhileBlackAndOneAfter()
    {
        var scene = Node("Scene");
        var action = Add<BlackScreenAction>(scene);
        action.ActionInBlackScreen = Node("InBlack", false);
        action.ActionAfterFinish = Node("After", false);
        action.FadeTime = 0.2f;
        Wake();
        // The black overlay is the Image on the GameSceneManager; the test reads its alpha and
        // raycastTarget.
        var black = World.Get<GameSceneManager>().GetComponent<Image>();
        World.Click(scene.gameObject, 0.05f);
        // Just after the click the overlay is expected to take pointer raycasts.
        Assert.True(black.raycastTarget);
        float darkest = 0;
        // Keeps the darkest alpha seen before InBlack lights, to show the screen went fully black
        // first.
        World.Until(() =>
        {
            darkest = System.Math.Max(darkest, black.color.a);
            return Lit(action.ActionInBlackScreen);
        });
        Assert.Equal(1, darkest);
        Assert.False(Lit(action.ActionAfterFinish));
        // After InBlack, the overlay fades out and stops taking raycasts; only then must After
        // have run, with alpha back at 0.
        World.Until(() => !black.raycastTarget);
        Assert.True(Lit(action.ActionAfterFinish));
        Assert.Equal(0, black.color.a);
    }

    [Fact]
    public void CloseUpOpensUnderFeatureRootAndClosesFromInside()
    {
        // a prefab: active, under an inactive holder
        var drawer = World.Make("Drawer", World.Make("Assets", null).transform);
        drawer.SetActive(true);
        // Close is a child of the drawer, so it is copied with it, and it stays out of made.
        var close = Node("Close", true, drawer.transform);
        close.gameObject.SetActive(true);
        Add<CloseFeatureAction>(close);
        var open = Node("Open");
        Add<ShowFeatureAction>(open).feature = drawer;
        Wake();
        var features = World.Find("SceneCanvas/FeatureRoot").transform;
        // Opening is expected to put one clone of the drawer under FeatureRoot.
        Click(open);
        Assert.Equal(1, features.childCount);
        // Clicking Close inside the clone runs its complete branch and removes the clone.
        Assert.True(Click(features.GetChild(0).Find("Close").GetComponent<NodeController>()));
        Assert.Equal(0, features.childCount);
    }

    [Fact]
    public void TalkIsShownThenItsCallbackRuns()
    {
        var man = Node("Man");
        var show = Add<ShowTalkAction>(man);
        show.talk = ScriptableObject.CreateInstance<TalkInfoBase>();
        show.talk.name = "Old man: the key is under the mat";
        show.Callback = Node("Callback", false);
        Wake();
        Click(man);
        // Showing the talk is expected to log its name, which World.Log holds with a "Log: "
        // prefix.
        Assert.Contains("Log: " + show.talk.name, World.Log);
        // The callback runs later, so the test waits for it.
        World.Until(() => Lit(show.Callback));
    }

    [Fact]
    public void PickedUpItemIsInHandUntilDeleted()
    {
        var coin = ScriptableObject.CreateInstance<ItemInfo>();
        coin.ItemImage = new Sprite();
        var pick = Node("Pick");
        var get = Add<GetItemAction>(pick);
        get.item = coin;
        // GetItemAction is expected to show the picked item's sprite on this hand Image.
        get.getItemImage = Go("Hand").AddComponent<Image>().transform;
        var drop = Node("Drop");
        Add<DeleteItemAction>(drop).items = new ItemInfoBase[] { coin };
        // Expected to pass only while coin is in hand: false before picking, true after, false
        // again after deleting.
        var coinInHand = Probe("CoinInHand");
        Add<FocusItemCheck>(coinInHand).Item = coin;
        Wake();
        Assert.False(Click(coinInHand));
        Click(pick);
        Assert.Same(coin.ItemImage, get.getItemImage.GetComponent<Image>().sprite);
        Assert.True(Click(coinInHand));
        Click(drop);
        Assert.False(Click(coinInHand));
    }

    [Fact]
    public void DraggingToThePointRunsTheNodeAndTheObjectSnapsBack()
    {
        var piece = Go("Piece").AddComponent<CQtuozhuangToPoint>();
        // The point is (100, 50), with wucha set to 5; the drag below ends exactly on
        // page.position plus that offset.
        piece.toPoint = new Vector2(100, 50);
        piece.wucha = 5;
        piece.ActionAfterFinish = Node("Placed", false);
        Wake();
        // The piece is not in made, so it is woken on its own and given 0.05 to start.
        World.Wake(piece.gameObject);
        World.Wait(0.05f);
        var at = page.position + new Vector3(100, 50, 0);
        World.Drag(piece.gameObject, at.x, at.y);
        World.Until(() => Lit(piece.ActionAfterFinish));
        // After the drop on the point, the piece is expected back at its local origin.
        Assert.Equal(Vector3.zero, piece.transform.localPosition);
    }

    /// <summary>
    /// An active object whose Animator has the given enabled state and speed.
    /// </summary>
    Animator Ani(string name, bool enabled = true, float speed = 1)
    {
        var ani = Go(name, true).AddComponent<Animator>();
        ani.enabled = enabled;
        ani.speed = speed;
        return ani;
    }

    [Fact]
    public void ExcludeConditionPassesOnlyWhileNoListedNodeIsComplete()
    {
        // Door needs Flag active. Flag starts active, so Door counts as complete and Open's
        // ExcludeConditionCheck fails.
        var flag = Go("Flag", true);
        var door = Node("Door");
        Needs(door, flag);
        var lower = Node("Lower");
        lower.GetComponent<ActivationAction>().DeactivateGos.Add(flag);
        var open = Node("Open");
        Add<ExcludeConditionCheck>(open).Controllers = new List<NodeController> { door };
        Wake();
        Click(open);
        Assert.False(Lit(open));
        // Lower hides Flag, so Door's check fails and Open passes.
        Click(lower);
        Click(open);
        Assert.True(Lit(open));
    }

    [Fact]
    public void ObjectActionsSetPositionColourClickabilityAndAnimators()
    {
        var node = Node("Lever");
        var box = Go("Box", true);
        var move = Add<CQSetPos>(node);
        move.target = box.transform;
        move.pos = new Vector3(10, 20, 0);
        var paint = Add<CQChageUiColor>(node);
        paint.image = Go("Painted", true).AddComponent<Image>();
        // Starts unclickable. With on set, paint is expected to turn it red and clickable.
        paint.image.raycastTarget = false;
        paint.toColor = new Color(1, 0, 0);
        paint.on = true;
        // freeze leaves on at its default.
        var freeze = Add<CQChageUiColor>(node);
        freeze.image = Go("Frozen", true).AddComponent<Image>();
        freeze.toColor = paint.toColor;
        var hide = Add<CQHideComponet>(node);
        hide.hideAni = new[] { Ani("Hidden") };
        // showAni starts disabled; the action is expected to disable the hidden animators and
        // enable the shown ones.
        hide.showAni = new[] { Ani("Shown", false) };
        var stop = Add<CQPlayStopAni>(node);
        stop.ani = Ani("Stopped");
        var play = Add<CQPlayStopAni>(node);
        // Speed 0 with on set is expected to play at speed 1 again, while stop, without on, is
        // expected at speed 0 but still enabled.
        play.ani = Ani("Played", speed: 0);
        play.on = true;
        var trigger = Add<CQplayTriAni>(node);
        trigger.ani = Ani("Triggered");
        // triname is expected to become a true bool parameter named open.
        trigger.triname = "open";
        Wake();
        Click(node);
        Assert.Equal(move.pos, box.transform.localPosition);
        Assert.Equal(paint.toColor, paint.image.color);
        Assert.True(paint.image.raycastTarget);
        // switched off: no longer clickable, colour kept
        Assert.Equal(Color.white, freeze.image.color);
        Assert.False(freeze.image.raycastTarget);
        Assert.False(hide.hideAni[0].enabled);
        Assert.True(hide.showAni[0].enabled);
        Assert.Equal(0, stop.ani.speed);
        Assert.True(stop.ani.enabled);
        Assert.Equal(1, play.ani.speed);
        Assert.True(trigger.ani.GetBool("open"));
    }

    [Fact]
    public void TimerFiresLaterWithoutHoldingTheQueueAndGateWaitsForTheBlockToClear()
    {
        var timer = Node("Timer");
        var countdown = Add<CqTimeAction>(timer);
        // Ring comes 0.4 after the click, and the queue is not held meanwhile.
        countdown.time = 0.4f;
        countdown.ActionAfterFinish = Node("Ring", false);
        var hold = Node("Hold");
        // Hold has isOn set and switches moving off; Release leaves isOn off and switches moving
        // back on.
        Add<CQDuSeDieOrWin>(hold).isOn = true;
        Add<CqConOff>(hold);
        var release = Node("Release");
        Add<CQDuSeDieOrWin>(release);
        Add<CqConOn>(release);
        var gate = Node("Gate");
        // through holds the Through node, since an assignment yields the value assigned; the gate
        // is expected to run it only after Release.
        var through = Add<CQduseNode>(gate).ActionAfterFinish = Node("Through", false);
        Wake();
        Click(timer);
        Assert.False(Lit(countdown.ActionAfterFinish));
        // clicks during the countdown are taken
        Click(hold);
        Click(gate);
        // Gate itself ran during the countdown; only its finish waits.
        Assert.True(Lit(gate));
        World.Until(() => Lit(countdown.ActionAfterFinish));
        // Ring has fired, but Hold's block is still in place, so Through stays unlit.
        Assert.False(Lit(through));
        Click(release);
        World.Until(() => Lit(through));
        // moving is back on: the left arrow slides to page 0
        var game = page.parent;
        World.Click(game.parent.Find("MoveCon/Left").gameObject);
        // Game x above 0 means it slid to page 0.
        World.Until(() => game.localPosition.x > 0);
    }

    [Fact]
    public void TraceEndingAtThePointRunsTheNodeButNotAMissOrWhileTheTargetIsHidden()
    {
        var pen = Go("Pen").AddComponent<CQLineRender>();
        // off the page's origin, so the point is read in the pen's own space
        pen.transform.localPosition = new Vector3(30, 40, 0);
        // Target starts inactive, from Go; traces count only while it is shown.
        pen.targetisSelf = Go("Target");
        pen.line = Go("Trail", true).AddComponent<TrailRenderer>();
        pen.toPoint = new Vector2(100, 50);
        pen.wucha = 5;
        var traced = pen.ActionAfterFinish = Node("Traced", false);
        Wake();
        World.Wake(pen.gameObject);
        World.Wait(0.05f);
        // The point is (100, 50) from the pen's own position, with wucha 5.
        var at = pen.transform.position + new Vector3(100, 50, 0);
        // ignored while the target is hidden
        World.Drag(pen.gameObject, at.x, at.y);
        pen.targetisSelf.SetActive(true);
        // 10 past the point, more than wucha 5: a miss.
        World.Drag(pen.gameObject, at.x + 10, at.y);
        World.Wait(0.1f);
        Assert.False(Lit(traced));
        World.Drag(pen.gameObject, at.x, at.y);
        World.Until(() => Lit(traced));
        // The trail is expected to be hidden once the trace is done.
        Assert.False(pen.line.gameObject.activeSelf);
    }
}
