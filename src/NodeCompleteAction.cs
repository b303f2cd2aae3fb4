/*
 * Base for node actions. GetObservable wraps a coroutine that resets FinishActing, waits
 * StartDelay seconds and calls OnComplete. It then emits a value every frame until a subclass sets
 * FinishActing, emits once more and completes.
 */
using System;
using System.Collections;
using UniRx;
using UnityEngine;
using static UniRx.Observable;

public abstract class NodeCompleteAction : MonoBehaviour, INodeControllerComponent
{
    public float StartDelay;
    /// <summary>
    /// Subclasses must set this true, or the observable never completes.
    /// </summary>
    protected bool FinishActing;

    private IEnumerator StartAction(IObserver<Unit> observer)
    {
        FinishActing = false;
        yield return new WaitForSeconds(StartDelay);
        OnComplete();
        while (!FinishActing)
        {
            observer.OnNext(new Unit());
            yield return null;
        }

        observer.OnNext(new Unit());
        observer.OnCompleted();
    }

    public IObservable<Unit> GetObservable()
    {
        return FromCoroutine<Unit>(StartAction);
    }

    public abstract string GetTypeName();
    public abstract void OnComplete();
}
