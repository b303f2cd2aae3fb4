// Stand-in for the Unity engine: Object (null for destroyed objects, Instantiate, Destroy), assets and attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool dead;

        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b) => Alive(a) ? ReferenceEquals(a, b) : !Alive(b);

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => Alive(o);

        static bool Alive(Object o) => o is not null && !o.dead;

        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object obj)
        {
            if (obj)
            {
                // A Transform is queued here, and DestroyNow later passes over it with no error,
                // whereas Unity refuses to destroy a Transform and logs an error.
                FrameLoop.destroys.Add(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // A child object marks the root of its tree as kept, whereas Unity applies this only
            // to root objects and warns for a child.
            var t = (target as GameObject ?? (target as Component)?.gameObject)?.transform;
            while (t?.parent is not null)
            {
                t = t.parent;
            }
            if (t is not null)
            {
                t.gameObject.keep = true;
            }
        }

        // Clones the original's GameObject tree. Serialized data (public or private fields of values, objects,
        // arrays, lists, [Serializable] classes of the game) is copied, references into the tree point at the
        // clones; other fields keep what the clone's constructor gave them, as the engine does.
        public static T Instantiate<T>(T original, Transform parent = null, bool worldPositionStays = false) where T : Object
        {
            // Only a GameObject or a Component is handled, so anything else, such as a
            // ScriptableObject, fails the cast here, while Unity can clone any Object.
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copy = CloneTree(source, map);
            foreach (var pair in map.ToArray())
            {
                if (pair.Key is Component c && c is not Transform)
                {
                    CopyFields(c, pair.Value, map, false);
                }
            }
            copy.name = source.name + "(Clone)";
            copy.transform.Attach(parent);
            if (worldPositionStays)
            {
                copy.transform.position = source.transform.position;
            }
            if (copy.activeInHierarchy)
            {
                FrameLoop.Activate(copy);
            }
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject g, Dictionary<object, object> map)
        {
            var copy = new GameObject(g.name, false) { active = g.active };
            var t = (RectTransform)g.transform;
            var ct = (RectTransform)copy.transform;
            ct.localPosition = t.localPosition;
            ct.localScale = t.localScale;
            ct.sizeDelta = t.sizeDelta;
            map[g] = copy;
            map[t] = ct;
            foreach (var c in g.components)
            {
                if (c is not Transform)
                {
                    var n = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy.Attach(n);
                    map[c] = n;
                }
            }
            foreach (var child in t.children)
            {
                CloneTree(child.gameObject, map).transform.Attach(ct);
            }
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map, bool all)
        {
            for (var t = from.GetType(); t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (all || !f.IsDefined(typeof(NonSerializedAttribute)) && IsData(f.FieldType))
                    {
                        f.SetValue(to, Map(f.GetValue(from), map));
                    }
                }
            }
        }

        static bool IsData(Type t) =>
            t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) ||
            (t.IsArray ? IsData(t.GetElementType()) :
            t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? IsData(t.GetGenericArguments()[0]) :
            Serializable(t) || typeof(Delegate).IsAssignableFrom(t) && t.Assembly == typeof(Object).Assembly);

        // [Serializable] classes of the game and its stand-ins, such as NodeController.ParallelNode or UnityEvent
        static bool Serializable(Type t) => t.Assembly == typeof(Object).Assembly && t.IsDefined(typeof(SerializableAttribute), false);

        static object Map(object v, Dictionary<object, object> map)
        {
            if (v is null || v is string || v.GetType().IsValueType || v is Object && !map.ContainsKey(v))
            {
                return v;
            }
            if (map.TryGetValue(v, out var done))
            {
                return done;
            }
            var t = v.GetType();
            switch (v)
            {
                case Delegate d:
                    // a listener on an object of the tree calls the clone's
                    return Delegate.Combine(d.GetInvocationList().Select(x => x.Target is Object o && map.TryGetValue(o, out var c)
                        ? Delegate.CreateDelegate(x.GetType(), c, x.Method) : x).ToArray());
                case Array a:
                    var array = Array.CreateInstance(t.GetElementType(), a.Length);
                    map[v] = array;
                    for (int i = 0; i < a.Length; i++)
                    {
                        array.SetValue(Map(a.GetValue(i), map), i);
                    }
                    return array;
                case IList l when t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>):
                    var list = (IList)Activator.CreateInstance(t);
                    map[v] = list;
                    foreach (var x in l)
                    {
                        list.Add(Map(x, map));
                    }
                    return list;
            }
            if (!Serializable(t))
            {
                return v;
            }
            var copy = RuntimeHelpers.GetUninitializedObject(t);
            map[v] = copy;
            CopyFields(v, copy, map, true);
            return copy;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }

    public class Sprite : Object
    {
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public void SetInt(string name, int value) => ints[name] = value;

        public int GetInt(string name) => ints.TryGetValue(name, out var v) ? v : 0;
    }

    public sealed class SerializeField : Attribute
    {
    }

    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public sealed class TextAreaAttribute : Attribute
    {
    }

    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
    }

    public sealed class ExecuteInEditMode : Attribute
    {
    }

    public sealed class DisallowMultipleComponent : Attribute
    {
    }
}
