// Stand-in for the Unity engine: GameObject, Component, Behaviour, Transform and RectTransform (no rotation).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool keep;

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool root)
        {
            this.name = name;
            // Every object gets a RectTransform here, even one outside any UI, whereas Unity gives
            // a new GameObject a plain Transform.
            Attach(new RectTransform());
            if (root)
            {
                FrameLoop.roots.Add(this);
            }
        }

        public Transform transform => (Transform)components[0];

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active != value)
            {
                bool was = activeInHierarchy;
                active = value;
                FrameLoop.ActiveChanged(this, was);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            if (typeof(T).IsAssignableFrom(typeof(RectTransform)))
            {
                return (T)components[0];
            }
            var c = (T)Activator.CreateInstance(typeof(T), true);
            Attach(c);
            if (c is MonoBehaviour b && activeInHierarchy)
            {
                FrameLoop.Wake(b);
            }
            return c;
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour b)
            {
                FrameLoop.behaviours.Add(b);
            }
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default;
        }

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>
        /// A method that no behaviour has is skipped silently here, while Unity's default
        /// RequireReceiver option logs an error.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var b in components.OfType<MonoBehaviour>().ToArray())
            {
                FrameLoop.Send(b, methodName, value, true);
            }
        }

        // "A/B/C" from an active root; a name without '/' is looked for among all active objects.
        public static GameObject Find(string name)
        {
            name = name.TrimStart('/');
            int i = name.IndexOf('/');
            if (i < 0)
            {
                return FrameLoop.All(true).FirstOrDefault(g => g.name == name);
            }
            foreach (var root in FrameLoop.roots.ToArray())
            {
                var t = root.name == name.Substring(0, i) ? root.transform.Find(name.Substring(i + 1)) : null;
                if (t is not null && t.gameObject.activeInHierarchy)
                {
                    return t.gameObject;
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;

        public Transform transform => go?.transform;

        public override string name
        {
            get => go is null ? base.name : go.name;
            set
            {
                if (go is null)
                {
                    base.name = value;
                }
                else
                {
                    go.name = value;
                }
            }
        }

        public T GetComponent<T>() => go is null ? default : go.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        bool on = true;

        public bool enabled
        {
            get => on;
            set
            {
                if (on != value)
                {
                    on = value;
                    if (this is MonoBehaviour b)
                    {
                        FrameLoop.EnabledChanged(b);
                    }
                }
            }
        }
    }

    public class Transform : Component
    {
        Transform up;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }

        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get => up;
            set => SetParent(value);
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public Vector3 position
        {
            get => up is null ? localPosition : up.position + Mul(up.Scale, localPosition);
            set => localPosition = up is null ? value : Div(value - up.position, up.Scale);
        }

        Vector3 Scale => up is null ? localScale : Mul(up.Scale, localScale);

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            for (var t = parent; t is not null; t = t.up)
            {
                if (t == this)
                {
                    return;
                }
            }
            var pos = position;
            var scale = Scale;
            bool was = gameObject.activeInHierarchy;
            Attach(parent);
            if (worldPositionStays)
            {
                position = pos;
                localScale = parent is null ? scale : Div(scale, parent.Scale);
            }
            FrameLoop.ActiveChanged(gameObject, was);
        }

        internal void Attach(Transform parent)
        {
            Detach();
            up = parent;
            if (parent is null)
            {
                FrameLoop.roots.Add(gameObject);
            }
            else
            {
                parent.children.Add(this);
            }
        }

        internal void Detach()
        {
            if (up is null)
            {
                FrameLoop.roots.Remove(gameObject);
            }
            else
            {
                up.children.Remove(this);
            }
        }

        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t is null)
                {
                    return null;
                }
            }
            return t;
        }

        public void SetSiblingIndex(int index)
        {
            if (up is not null)
            {
                up.children.Remove(this);
                up.children.Insert(Math.Clamp(index, 0, up.children.Count), this);
            }
        }

        static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
    }
}
