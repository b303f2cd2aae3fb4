/*
 * Runs observable commands one at a time from a queue. Adding to an empty queue subscribes the
 * head. When a queued command completes, errors or is cancelled, it removes itself, which
 * subscribes the new head. A pause flag blocks both of these starts; clearing it starts the head
 * unless that head is already the one running. Per call, a command is dropped when busy, appended,
 * placed right behind the running head, made to replace the running head, or run outside the
 * queue. Head subscriptions are gathered in one disposable so they can be cancelled together.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

public class CommandHandler
{
    public enum ExecuteType
    {
        DontExecuteWhenActionExist,// 已有操作时不执行
        AddToQueue,
        AddToQueueAsFirst,// 加入队首
        /// <summary>
        /// Disposes the running head and puts the new command at index 0, so it runs next.
        /// </summary>
        CancelCurrentAndAddToQueueAsFirst,
        FreeAction,
    }

    /// <summary>
    /// Index 0 is the command that is running or will run next; each entry is the wrapped
    /// observable, so it can find and remove itself.
    /// </summary>
    private ReactiveCollection<IObservable<Unit>> ActionQueue;

    private CompositeDisposable cd;

    private BoolReactiveProperty suspend;

    // The head last subscribed, so leaving suspend does not start it a second time.
    private IObservable<Unit> running;

    public CommandHandler()
    {
        suspend = new BoolReactiveProperty(false);
        ActionQueue = new ReactiveCollection<IObservable<Unit>>();
        cd = new CompositeDisposable();
        // Count == 1 means this add filled an empty queue; later adds wait for a removal to start
        // them.
        ActionQueue.ObserveAdd()
            .Where((_) => !suspend.Value && ActionQueue.Count == 1)
            .Subscribe((_) => { running = ActionQueue[0]; running.Subscribe().AddTo(cd); });
        ActionQueue.ObserveRemove()
            .Where((_) => !suspend.Value && ActionQueue.Count > 0)
            .Subscribe((_) => { running = ActionQueue[0]; running.Subscribe().AddTo(cd); });
        // Leaving suspend starts the head unless it is already running, so actions queued while
        // paused are not lost.
        suspend.Where((a) => !a && ActionQueue.Count > 0 && ActionQueue[0] != running).Subscribe((_) => { running = ActionQueue[0]; running.Subscribe().AddTo(cd); });
    }

    public void ExecuteCommand(IObservable<Unit> observable, ExecuteType executeType)
    {
        
        observable = observable.DoOnError((e) => { Debug.Log(e); });
        
        switch (executeType)
        {
            case ExecuteType.DontExecuteWhenActionExist:
                if (ActionQueue.Count == 0)
                {
                    // The hooks read the variable after this reassignment, so Remove gets the
                    // wrapped instance that was added.
                    observable = observable
                        .DoOnCompleted(() => { ActionQueue.Remove(observable); })
                        .DoOnCancel(() => { ActionQueue.Remove(observable); })
                        .DoOnError((_) => { ActionQueue.Remove(observable); });
                    ActionQueue.Add(observable);
                }
                break;
            case ExecuteType.AddToQueue:
                observable = observable
                    .DoOnCompleted(() => { ActionQueue.Remove(observable); })
                    .DoOnCancel(() => { ActionQueue.Remove(observable); })
                    .DoOnError((_) => { ActionQueue.Remove(observable); });
                ActionQueue.Add(observable);
                break;
            case ExecuteType.AddToQueueAsFirst:
                observable = observable
                    .DoOnCompleted(() => { ActionQueue.Remove(observable); })
                    .DoOnCancel(() => { ActionQueue.Remove(observable); })
                    .DoOnError((_) => { ActionQueue.Remove(observable); });
                if (ActionQueue.Count > 0)
                {
                    // Index 1 leaves the running head in place: queue [A, B] plus X becomes [A, X,
                    // B].
                    ActionQueue.Insert(1, observable);
                }
                else
                {
                    ActionQueue.Add(observable);
                }

                break;
            case ExecuteType.CancelCurrentAndAddToQueueAsFirst:
                // Pausing first keeps the removal caused by disposing, and the insert, from
                // starting anything; setting it back to false at the end starts the new head.
                suspend.Value = true;
                // Disposes every head subscription made so far; the cancel hook attached at
                // enqueue time then drops the stopped head from the queue.
                cd.Clear();
                observable = observable
                    .DoOnCompleted(() => { ActionQueue.Remove(observable); })
                    .DoOnCancel(() => { ActionQueue.Remove(observable); })
                    .DoOnError((_) => { ActionQueue.Remove(observable); });
                if (ActionQueue.Count > 0)
                {
                    ActionQueue.Insert(0, observable);
                }
                else
                {
                    ActionQueue.Add(observable);
                }

                suspend.Value = false;
                break;
            case ExecuteType.FreeAction:
               // Not queued and not added to cd, so a cancel does not stop it.
               observable.Subscribe();
                break;
        }
    }

    /// <summary>
    /// Blocks new heads from starting; a command already running keeps running.
    /// </summary>
    public void Suspend()
    {
        suspend.Value = true;
    }

    public void Resume()
    {
        suspend.Value = false;
    }
}
