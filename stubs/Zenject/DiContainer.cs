// Stand-in for Zenject: the dependency injection container, with singletons only.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Zenject
{
    /// <summary>
    /// Allowed only on fields here; Zenject's [Inject] also marks constructors, properties and
    /// methods.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class InjectAttribute : Attribute
    {
    }

    public interface IInitializable
    {
        void Initialize();
    }

    public class Binder
    {
        internal Type[] Contracts;
        internal Type Impl;
        internal object Instance;

        public Binder To<TImpl>()
        {
            Impl = typeof(TImpl);
            return this;
        }

        // Every binding is a singleton, so this only marks the scope.
        public void AsSingle()
        {
        }
    }

    public class DiContainer
    {
        readonly List<Binder> _bindings = new List<Binder>();
        // one instance per implementation type, however many contracts it is bound under
        readonly Dictionary<Type, object> _singles = new Dictionary<Type, object>();
        readonly Queue<object> _toInject = new Queue<object>();
        int _depth;

        public DiContainer()
        {
            BindInstance(this);
        }

        public Binder Bind<T>()
        {
            return Add(new[] { typeof(T) }, typeof(T), null);
        }

        public Binder BindInterfacesAndSelfTo<T>()
        {
            return Add(typeof(T).GetInterfaces().Append(typeof(T)).ToArray(), typeof(T), null);
        }

        public Binder BindInstance<T>(T instance)
        {
            return Add(new[] { typeof(T) }, instance?.GetType() ?? throw new ArgumentNullException(nameof(instance), "Zenject: BindInstance<" + typeof(T).Name + "> of null"), instance);
        }

        Binder Add(Type[] contracts, Type impl, object instance)
        {
            var b = new Binder { Contracts = contracts, Impl = impl, Instance = instance };
            _bindings.Add(b);
            return b;
        }

        public T Resolve<T>()
        {
            return (T)Resolve(typeof(T), "Resolve");
        }

        object Resolve(Type type, string target)
        {
            // When several bindings share a contract, the first one added wins; Zenject throws on
            // such an ambiguous single resolve.
            var b = _bindings.FirstOrDefault(x => x.Contracts.Contains(type));
            if (b == null)
            {
                throw new InvalidOperationException("Zenject: no binding for " + type.FullName + " (injecting " + target + ")");
            }
            return Get(b);
        }

        object Get(Binder b)
        {
            if (b.Instance != null)
            {
                return b.Instance;
            }
            if (_singles.TryGetValue(b.Impl, out var obj))
            {
                return obj;
            }
            var ctor = b.Impl.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .OrderByDescending(c => c.GetParameters().Length).First();
            _depth++;
            try
            {
                obj = ctor.Invoke(ctor.GetParameters().Select(p => Resolve(p.ParameterType, "the constructor of " + b.Impl.Name)).ToArray());
            }
            finally
            {
                _depth--;
            }
            // Fields are filled once the outermost construction is done, so singletons may inject each other.
            _singles[b.Impl] = obj;
            _toInject.Enqueue(obj);
            while (_depth == 0 && _toInject.Count > 0)
            {
                Inject(_toInject.Dequeue());
            }
            return obj;
        }

        // Fills the [Inject] fields, of any access, declared by the object's class and its base classes.
        public void Inject(object obj)
        {
            string who = obj is Component c ? c.GetType().Name + " on " + c.gameObject.name : obj.GetType().Name;
            for (var t = obj.GetType(); t != null; t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(InjectAttribute), false))
                    {
                        f.SetValue(obj, Resolve(f.FieldType, who + "." + f.Name));
                    }
                }
            }
        }

        internal void InjectTree(Transform t)
        {
            foreach (var c in t.gameObject.GetComponents<MonoBehaviour>())
            {
                Inject(c);
            }
            for (int i = 0; i < t.childCount; i++)
            {
                InjectTree(t.GetChild(i));
            }
        }

        // The clone is made inactive, so no Awake runs before its components are injected.
        public GameObject InstantiatePrefab(GameObject prefab, Transform parent)
        {
            bool active = prefab.activeSelf;
            prefab.SetActive(false);
            var clone = UnityEngine.Object.Instantiate(prefab, parent);
            prefab.SetActive(active);
            InjectTree(clone.transform);
            clone.SetActive(active);
            return clone;
        }

        // Initialize on every IInitializable singleton, in binding order, once each.
        internal void Initialize()
        {
            var done = new HashSet<object>(ReferenceEqualityComparer.Instance);
            foreach (var b in _bindings.ToList())
            {
                if (typeof(IInitializable).IsAssignableFrom(b.Impl))
                {
                    var obj = Get(b);
                    if (done.Add(obj))
                    {
                        ((IInitializable)obj).Initialize();
                    }
                }
            }
        }

        // Dispose on every IDisposable singleton the container made; instances bound to it are the binder's.
        internal void Dispose()
        {
            foreach (var obj in _singles.Values.OfType<IDisposable>())
            {
                obj.Dispose();
            }
        }
    }
}
