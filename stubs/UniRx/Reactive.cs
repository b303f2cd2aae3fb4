// Stand-in for UniRx, on System.Reactive: ReactiveCollection, BoolReactiveProperty, CompositeDisposable, MessageBroker.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reactive.Subjects;
using UnityEngine;

namespace UniRx
{
    // Add and remove events carry the item and fire synchronously right after the change.
    public class ReactiveCollection<T> : Collection<T>
    {
        readonly Subject<T> added = new Subject<T>();
        readonly Subject<T> removed = new Subject<T>();

        /// <summary>
        /// Emits the bare item, not UniRx's CollectionAddEvent&lt;T&gt; with Index and Value
        /// (ObserveRemove likewise); Clear and index assignment raise no event here, unlike UniRx's
        /// reset and replace streams.
        /// </summary>
        public IObservable<T> ObserveAdd() => added;

        public IObservable<T> ObserveRemove() => removed;

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            added.OnNext(item);
        }

        protected override void RemoveItem(int index)
        {
            var item = this[index];
            base.RemoveItem(index);
            removed.OnNext(item);
        }
    }

    // The current value on subscribe, then each change.
    public class BoolReactiveProperty : IObservable<bool>
    {
        readonly Subject<bool> changed = new Subject<bool>();
        bool value;

        public BoolReactiveProperty(bool initialValue)
        {
            value = initialValue;
        }

        public bool Value
        {
            get => value;
            set
            {
                if (this.value != value)
                {
                    this.value = value;
                    changed.OnNext(value);
                }
            }
        }

        public IDisposable Subscribe(IObserver<bool> observer)
        {
            observer.OnNext(value);
            return changed.Subscribe(observer);
        }
    }

    public class CompositeDisposable : IDisposable
    {
        readonly List<IDisposable> items = new List<IDisposable>();
        bool disposed;

        public void Add(IDisposable item)
        {
            if (disposed)
            {
                item.Dispose();
            }
            else
            {
                items.Add(item);
            }
        }

        // Copied first: a disposal may add to or clear this again (CommandHandler, MessageController).
        public void Clear()
        {
            var all = items.ToArray();
            items.Clear();
            foreach (var item in all)
            {
                item.Dispose();
            }
        }

        public void Dispose()
        {
            disposed = true;
            Clear();
        }
    }

    public static class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, CompositeDisposable composite) where T : IDisposable
        {
            composite.Add(disposable);
            return disposable;
        }
    }

    public class MessageBroker
    {
        public static MessageBroker Default { get; private set; } = new MessageBroker();

        static MessageBroker()
        {
            // UniRx keeps one Default for the whole run; here each FrameLoop reset swaps in a new
            // broker, so older subscribers miss later publishes.
            FrameLoop.Resetting += () => Default = new MessageBroker();
        }

        readonly Dictionary<Type, object> subjects = new Dictionary<Type, object>();

        public void Publish<T>(T message)
        {
            Get<T>().OnNext(message);
        }

        public IObservable<T> Receive<T>() => Get<T>();

        Subject<T> Get<T>()
        {
            if (!subjects.TryGetValue(typeof(T), out var subject))
            {
                subjects[typeof(T)] = subject = new Subject<T>();
            }
            return (Subject<T>)subject;
        }
    }
}
