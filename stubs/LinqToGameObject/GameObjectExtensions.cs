// Stand-in for LINQ to GameObject (Unity.Linq): the traversal and Destroy the scripts use.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Unity.Linq
{
    public static class GameObjectExtensions
    {
        // Lists are taken at the call, so destroying while iterating is safe.
        public static IEnumerable<GameObject> Children(this GameObject go)
        {
            var t = go.transform;
            var list = new List<GameObject>();
            for (int i = 0; i < t.childCount; i++)
            {
                list.Add(t.GetChild(i).gameObject);
            }
            return list;
        }

        // Every depth, inactive objects too, not the object itself.
        public static IEnumerable<GameObject> Descendants(this GameObject go)
        {
            return go.Children().SelectMany(c => new[] { c }.Concat(c.Descendants())).ToList();
        }

        public static void Destroy(this IEnumerable<GameObject> source)
        {
            foreach (var go in source.ToList())
            {
                Object.Destroy(go);
            }
        }
    }
}
