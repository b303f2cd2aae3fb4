// Stand-in for the Unity engine's UI, events and event systems: data holders; FrameLoop delivers pointer events.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool raycastTarget = true;
        public Material material;
        public bool preserveAspect;
        public float alphaHitTestMinimumThreshold;

        /// <summary>
        /// Empty in this stub; in Unity it resizes the RectTransform to the sprite's native pixel
        /// size.
        /// </summary>
        public void SetNativeSize()
        {
        }
    }

    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    // Clicks come from FrameLoop.Click, which invokes onClick while the button is enabled.
    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Mask : MonoBehaviour
    {
    }

    public class GraphicRaycaster : MonoBehaviour
    {
    }

    /// <summary>
    /// Only holds settings here; in Unity the group positions its children in a grid.
    /// </summary>
    public class GridLayoutGroup : MonoBehaviour
    {
        public RectOffset padding;
        public Vector2 cellSize;
        public Vector2 spacing;
    }

    // There is no layout engine.
    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);

        public void RemoveListener(UnityAction call) => calls.Remove(call);

        public void Invoke()
        {
            foreach (var call in calls.ToArray())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }
}

namespace UnityEngine.Networking
{
}
