/*
 * Node in a click-driven puzzle graph whose completion is decided by the INodeCompletionCheck
 * components on the same object. Awake collects those checks and the NodeCompleteAction
 * observables. CheckCompletion runs from Start, OnEnable or a click; it picks the complete or
 * incomplete branch and hands it to the CommandHandler with this node's ExecuteType. Another node
 * can reach the same branch through GetObservable. Each branch first runs its actions and selected
 * parallel nodes together, then the matching child nodes together, and IsActing is true while a
 * branch is running.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

public class NodeController : MonoBehaviour, IPointerClickHandler
{
    [Inject]
    CommandHandler _ch;

    // 节点的子节点组件
    // 只需要引用子节点的游戏物体即可
    public List<GameObject> ChildNodes = new List<GameObject>();
    public List<ParallelNode> ParallelActingNodes = new List<ParallelNode>(); // 直接运行的并行节点
    public List<NodeController> CompleteChildNodes = new List<NodeController>(); // 当节点完成时，开始运行的并行节点
    public List<NodeController> IncompleteChildNodes = new List<NodeController>(); // 当节点未完成时，开始运行的并行节点

    /// <summary>
    /// Each entry joins the first stage of whichever branch its flags select; the parallel node
    /// then runs its own complete or incomplete branch according to its own checks at that moment.
    /// </summary>
    [Serializable]
    public class ParallelNode
    {
        public NodeController Controller;
        // 注意：不要在action的时候去修改IsComplete的条件
        public bool ActingOnComplete; // 运行并行节点时该节点为完成状态
        public bool ActingOnIncomplete; // 运行并行节点时该节点为未完成状态
    }

    public CommandHandler.ExecuteType ExecuteType;

    public bool NodeHasClickEvent = false; // 节点截取点击事件（可由上级节点继承）

    /// <summary>
    /// When true every check must pass; otherwise one passing check is enough.
    /// </summary>
    public bool NeedAllComplete;

    public bool CheckOnStart;

    public bool CheckOnEnable;

    /// <summary>
    /// Set only by the subscribe, complete, cancel and error hooks of the branch observables.
    /// </summary>
    [NonSerialized]
    public bool IsActing;

    [SerializeField]
    public bool checkPage = false;

    [SerializeField]
    public int usePageIndex = 0;

    void Awake()
    {
        // Checks are captured as delegates only here, so check components added after Awake are
        // not consulted.
        foreach (var check in gameObject.GetComponents<INodeCompletionCheck>())
        {
            NodeCompletionChecks.Add(check.Check);
        }
        foreach (var action in gameObject.GetComponents<NodeCompleteAction>())
        {
            CompleteActions.Add(action.GetObservable());
        }

        // Skip(1) drops the first sampled value, so only real changes of IsActing are logged.
        this.ObserveEveryValueChanged(a => a.IsActing)
            .Skip(1)
            .Subscribe(a => { if (a) print(name + "节点开始运行"); else print(name + "节点结束运行"); });
    }

    void Start()
    {
        if (CheckOnStart)
            CheckCompletion();
    }

    void OnEnable()
    {
        if (CheckOnEnable)
            CheckCompletion();
    }

    private List<Func<bool>> NodeCompletionChecks = new List<Func<bool>>();
    private List<IObservable<Unit>> CompleteActions = new List<IObservable<Unit>>();

    public bool IsComplete
    {
        get
        {
            if (NodeCompletionChecks.Count != 0)
            {
                if (NeedAllComplete)
                {
                    // All stops at the first failing check and Any at the first passing one, so
                    // later checks may not be called.
                    return NodeCompletionChecks.All(n => n.Invoke());
                }
                else
                {
                    return NodeCompletionChecks.Any(n => n.Invoke());
                }
            }

            return true; // 当没有检测的时候直接返回true
        }
    }

    // 检测当前节点完成状态
    public void CheckCompletion()
    {
        if (IsComplete)
        {
            _ch.ExecuteCommand(OnComplete(), ExecuteType);
        }
        else
        {
            _ch.ExecuteCommand(OnIncomplete(), ExecuteType);
        }
    }

    // 激活检测关系连接执行节点
    public IObservable<Unit> GetObservable()
    {
        // The branch is chosen when this method is called, not when the returned observable is
        // subscribed.
        if (IsComplete)
        {
            return OnComplete();
        }
        else
        {
            return OnIncomplete();
        }
    }

    // 当节点完成
    // 并行节点
    private IObservable<Unit> OnComplete()
    {
        var actions = new List<IObservable<Unit>>();
        // Only the complete branch includes this node's NodeCompleteAction observables; the
        // incomplete branch has none.
        if (CompleteActions != null)
        {
            actions.AddRange(CompleteActions);
        }
            

        // Parallel nodes whose objects are inactive in the hierarchy are left out.
        foreach (var action in ParallelActingNodes.Where(n => (n.Controller.gameObject.activeInHierarchy) && n.ActingOnComplete))
        {
            if (action.Controller.IsComplete)
            {
                actions.Add(action.Controller.OnComplete());
            }
            else
            {
                actions.Add(action.Controller.OnIncomplete());
            }
        }


        // Child nodes run only after every first-stage observable has finished; only active
        // children are included, and each takes its own complete or incomplete branch.
        return actions.WhenAll().SelectMany(CompleteChildNodes.Where(n => (n.gameObject.activeInHierarchy)).Select(n =>
        {
            if (!n.IsComplete)
            {
                return n.OnIncomplete();
            }
            else
            {
                return n.OnComplete();
            }
        }).WhenAll()).DoOnSubscribe(() => IsActing = true).DoOnCompleted(() => IsActing = false).DoOnCancel(() => IsActing = false).DoOnError(e => IsActing = false);
    }

    private IObservable<Unit> OnIncomplete()
    {
        var actions = new List<IObservable<Unit>>();

        foreach (var action in ParallelActingNodes.Where(n => (n.Controller.gameObject.activeInHierarchy) && n.ActingOnIncomplete))
        {
            if (action.Controller.IsComplete)
            {
                actions.Add(action.Controller.OnComplete());
            }
            else
            {
                actions.Add(action.Controller.OnIncomplete());
            }
        }

        return actions.WhenAll().SelectMany(IncompleteChildNodes.Where(n => (n.gameObject.activeInHierarchy)).Select(n =>
        {
            if (!n.IsComplete)
            {
                return n.OnIncomplete();
            }
            else
            {
                return n.OnComplete();
            }
        }).WhenAll()).DoOnSubscribe(() => IsActing = true).DoOnCompleted(() => IsActing = false).DoOnCancel(() => IsActing = false).DoOnError(e => IsActing = false);
    }

    /// <summary>
    /// Clicks are ignored while BagCon reports isCon; otherwise only nodes with NodeHasClickEvent
    /// react.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (BagCon.instance != null && BagCon.instance.isCon) return;
        if (NodeHasClickEvent)
        {
            if (GetComponent<CQGetItem>() != null) {
                // Nodes that carry CQGetItem react only while the bag has room.
                if (BagCon.instance != null && BagCon.instance.items.Count < BagCon.instance.maxcount)
                {
                    // If the bag is full, this sound and the completion check are both skipped.
                    SoundController.instance.PlaySoundEffect(SoundController.instance.acs[0],false,0.64f);
                    if (checkPage)
                    {
                        if (BagCon.instance.gmc.nowMoveIndex == usePageIndex)
                        {
                            CheckCompletion();
                        }
                    }
                    else
                    {
                        CheckCompletion();
                    }
                }
            } else {
                SoundController.instance.PlaySoundEffect(SoundController.instance.acs[0],false,0.64f);
                if (checkPage)
                {
                    if (BagCon.instance.gmc.nowMoveIndex == usePageIndex)
                    {
                        CheckCompletion();
                    }
                }
                else
                {
                    CheckCompletion();
                }
            }
            // Objects whose names contain 冰箱, 抽屉, 垃圾桶, 窗帘 or 饮水机 get no further sound here, while
            // every other clickable node plays acs[0] again.
            if (new Regex("(冰箱.*)").IsMatch(transform.name) || new Regex("(抽屉.*)").IsMatch(transform.name) || new Regex("(垃圾桶.*)").IsMatch(transform.name) || new Regex("(窗帘.*)").IsMatch(transform.name) || new Regex("(饮水机.*)").IsMatch(transform.name)) {
                   
             }
             else
             {
                 SoundController.instance.PlaySoundEffect(SoundController.instance.acs[0],false,0.64f);
             }
        }
    }
}
