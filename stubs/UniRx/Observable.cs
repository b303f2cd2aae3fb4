// Stand-in for UniRx, on System.Reactive: Unit, the observables the scripts make and the operators they use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Threading;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx.Triggers
{
}

namespace UniRx
{
    /// <summary>
    /// There is no Unit.Default here, unlike UniRx, so code must write default(Unit).
    /// </summary>
    public struct Unit
    {
    }

    public static class Observable
    {
        // The coroutine runs on the frame loop from subscribe on; disposing the subscription stops it.
        public static IObservable<T> FromCoroutine<T>(Func<IObserver<T>, IEnumerator> coroutine)
        {
            return Run<T>((o, _) => coroutine(o), false);
        }

        public static IObservable<Unit> FromMicroCoroutine(Func<CancellationToken, IEnumerator> coroutine)
        {
            return Run<Unit>((_, token) => coroutine(token), true);
        }

        static IObservable<T> Run<T>(Func<IObserver<T>, CancellationToken, IEnumerator> coroutine, bool complete)
        {
            return Rx.Create<T>(o =>
            {
                var cts = new CancellationTokenSource();
                var run = FrameLoop.StartCoroutine(Guard(coroutine(o, cts.Token), o, complete));
                return Disposable.Create(() =>
                {
                    cts.Cancel();
                    run.Dispose();
                });
            });
        }

        // Yields what the routine yields; an exception in it becomes OnError, so a queued command does not hang.
        static IEnumerator Guard<T>(IEnumerator routine, IObserver<T> o, bool complete)
        {
            while (true)
            {
                try
                {
                    if (!routine.MoveNext())
                    {
                        break;
                    }
                }
                catch (Exception e)
                {
                    o.OnError(e);
                    yield break;
                }
                yield return routine.Current;
            }
            if (complete)
            {
                o.OnNext(default);
                o.OnCompleted();
            }
        }

        // Loop time: fires in the first frame whose Time.time has reached the due time.
        public static IObservable<long> Timer(TimeSpan dueTime)
        {
            return Rx.Create<long>(o =>
            {
                var end = Time.time + (float)dueTime.TotalSeconds;
                var off = false;
                FrameLoop.AddTicker(() =>
                {
                    if (off || Time.time < end)
                    {
                        return !off;
                    }
                    off = true;
                    o.OnNext(0);
                    o.OnCompleted();
                    return false;
                });
                return Disposable.Create(() => off = true);
            });
        }

        // Fails with TimeoutException when no value arrives within dueTime of loop time (from subscribe or the last value).
        public static IObservable<T> Timeout<T>(this IObservable<T> source, TimeSpan dueTime)
        {
            return Rx.Create<T>(o =>
            {
                var end = Time.time + (float)dueTime.TotalSeconds;
                var off = false;
                var sub = new SingleAssignmentDisposable();
                FrameLoop.AddTicker(() =>
                {
                    if (off || Time.time < end)
                    {
                        return !off;
                    }
                    off = true;
                    sub.Dispose();
                    o.OnError(new TimeoutException());
                    return false;
                });
                sub.Disposable = source.Subscribe(x =>
                {
                    end = Time.time + (float)dueTime.TotalSeconds;
                    o.OnNext(x);
                }, e =>
                {
                    off = true;
                    o.OnError(e);
                }, () =>
                {
                    off = true;
                    o.OnCompleted();
                });
                return Disposable.Create(() =>
                {
                    off = true;
                    sub.Dispose();
                });
            });
        }

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) => Rx.Where(source, predicate);

        public static IObservable<T> Skip<T>(this IObservable<T> source, int count) => Rx.Skip(source, count);

        public static IObservable<T> Do<T>(this IObservable<T> source, Action<T> onNext) => Rx.Do(source, onNext);

        public static IObservable<T> DoOnError<T>(this IObservable<T> source, Action<Exception> onError) =>
            Rx.Do(source, _ => { }, onError);

        public static IObservable<T> DoOnCompleted<T>(this IObservable<T> source, Action onCompleted) =>
            Rx.Do(source, _ => { }, onCompleted);

        public static IObservable<T> DoOnSubscribe<T>(this IObservable<T> source, Action onSubscribe) =>
            Rx.Defer(() =>
            {
                onSubscribe();
                return source;
            });

        // Called when the subscription is disposed before the source completed or failed.
        public static IObservable<T> DoOnCancel<T>(this IObservable<T> source, Action onCancel)
        {
            return Rx.Create<T>(o =>
            {
                var over = false;
                var sub = source.Subscribe(o.OnNext, e =>
                {
                    over = true;
                    o.OnError(e);
                }, () =>
                {
                    over = true;
                    o.OnCompleted();
                });
                return Disposable.Create(() =>
                {
                    if (!over)
                    {
                        over = true;
                        onCancel();
                    }
                    sub.Dispose();
                });
            });
        }

        public static IObservable<T> AsObservable<T>(this IObservable<T> source) => Rx.AsObservable(source);

        public static IObservable<Unit> AsUnitObservable<T>(this IObservable<T> source) => Rx.Select(source, _ => default(Unit));

        public static IObservable<TOther> SelectMany<T, TOther>(this IObservable<T> source, IObservable<TOther> other) =>
            Rx.SelectMany(source, other);

        // The sources are taken now (NodeController reads its children's state when it builds the chain);
        // one Unit once all have completed, at once when there are none.
        public static IObservable<Unit> WhenAll(this IEnumerable<IObservable<Unit>> sources)
        {
            var all = sources.ToArray();
            return Rx.Create<Unit>(o =>
            {
                var left = all.Length;
                var subs = new CompositeDisposable();
                if (left == 0)
                {
                    o.OnNext(default);
                    o.OnCompleted();
                }
                foreach (var source in all)
                {
                    subs.Add(source.Subscribe(_ => { }, o.OnError, () =>
                    {
                        if (--left == 0)
                        {
                            o.OnNext(default);
                            o.OnCompleted();
                        }
                    }));
                }
                return subs;
            });
        }

        // The first value at once, then each change, looked at once a frame; completes when the target is destroyed.
        public static IObservable<TProp> ObserveEveryValueChanged<TSource, TProp>(this TSource source,
            Func<TSource, TProp> selector) where TSource : class
        {
            return Rx.Create<TProp>(o =>
            {
                var off = false;
                var last = selector(source);
                o.OnNext(last);
                FrameLoop.AddTicker(() =>
                {
                    if (off)
                    {
                        return false;
                    }
                    if (source is UnityEngine.Object u && u == null)
                    {
                        off = true;
                        o.OnCompleted();
                        return false;
                    }
                    var now = selector(source);
                    if (!EqualityComparer<TProp>.Default.Equals(now, last))
                    {
                        last = now;
                        o.OnNext(now);
                    }
                    return true;
                });
                return Disposable.Create(() => off = true);
            });
        }

        public static ObservableAwaiter<T> GetAwaiter<T>(this IObservable<T> source) => new ObservableAwaiter<T>(source);
    }

    // `await observable`: the last value (default if none), or the error rethrown; resumes on the loop.
    public class ObservableAwaiter<T> : INotifyCompletion
    {
        T last;
        ExceptionDispatchInfo error;
        Action next;

        public ObservableAwaiter(IObservable<T> source)
        {
            source.Subscribe(x => last = x, e =>
            {
                error = ExceptionDispatchInfo.Capture(e);
                Finish();
            }, Finish);
        }

        public bool IsCompleted { get; private set; }

        public void OnCompleted(Action continuation)
        {
            next = continuation;
            if (IsCompleted)
            {
                Finish();
            }
        }

        public T GetResult()
        {
            error?.Throw();
            return last;
        }

        void Finish()
        {
            IsCompleted = true;
            var continuation = next;
            next = null;
            if (continuation == null)
            {
                return;
            }
            if (SynchronizationContext.Current == FrameLoop.Context)
            {
                continuation();
            }
            else
            {
                FrameLoop.Context.Post(_ => continuation(), null);
            }
        }
    }
}
