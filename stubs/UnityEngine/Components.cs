// Stand-in for the Unity engine: the built-in components (data holders: no renderer, physics or audio) and Resources.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>
        /// Takes any enabled camera, tagged or not, while Unity's Camera.main needs the MainCamera
        /// tag.
        /// </summary>
        public static Camera main => FrameLoop.All(true).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c is not null && c.enabled);

        // One unit a pixel, as the scripts' canvases use it.
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    // Plays nothing: isPlaying turns false once the clip's length has passed, unless it loops.
    public class AudioSource : Behaviour
    {
        [NonSerialized] bool playing;
        [NonSerialized] float startedAt;
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public bool playOnAwake = true;

        public bool isPlaying => playing && (loop || clip is not null && Time.time - startedAt < clip.length);

        public void Play()
        {
            playing = true;
            startedAt = Time.time;
        }

        public void Stop() => playing = false;
    }

    public class Animator : Behaviour
    {
        readonly HashSet<string> triggers = new HashSet<string>();
        public float speed = 1;

        public void SetTrigger(string name) => triggers.Add(name);

        /// <summary>
        /// Reports whether SetTrigger was ever called with that name; in Unity, GetBool reads a
        /// bool parameter and triggers are consumed by transitions.
        /// </summary>
        public bool GetBool(string name) => triggers.Contains(name);
    }

    public class Renderer : Component
    {
        public int sortingLayerID;
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TrailRenderer : Renderer
    {
        /// <summary>
        /// Does nothing; Unity's Clear removes all trail points, and this stub keeps none.
        /// </summary>
        public void Clear()
        {
        }
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class Collider2D : Behaviour
    {
    }

    public class Canvas : Behaviour
    {
        public bool overrideSorting;
        public string sortingLayerName;
        public int sortingOrder;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }

    public class RectOffset
    {
        public int left, right, top, bottom;

        public RectOffset(int left, int right, int top, int bottom)
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }
    }

    public static class Resources
    {
        // Registered assets first; text assets also from Resources/<path>.txt beside the program.
        public static T Load<T>(string path) where T : Object
        {
            if (!FrameLoop.assets.TryGetValue(path, out var asset) && typeof(T).IsAssignableFrom(typeof(TextAsset)))
            {
                var file = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
                if (System.IO.File.Exists(file))
                {
                    asset = FrameLoop.assets[path] = new TextAsset(System.IO.File.ReadAllText(file)) { name = System.IO.Path.GetFileName(path) };
                }
            }
            return asset as T;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var dir = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (typeof(T).IsAssignableFrom(typeof(TextAsset)) && System.IO.Directory.Exists(dir))
            {
                foreach (var file in System.IO.Directory.GetFiles(dir, "*.txt"))
                {
                    Load<T>(path + "/" + System.IO.Path.GetFileNameWithoutExtension(file));
                }
            }
            return FrameLoop.assets.Where(p => p.Key.StartsWith(path.TrimEnd('/') + "/")).OrderBy(p => p.Key, StringComparer.Ordinal)
                .Select(p => p.Value as T).Where(a => a is not null).ToArray();
        }
    }
}
