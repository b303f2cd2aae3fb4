// Stand-in for the Unity engine: MonoBehaviour (messages are sent by FrameLoop), coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started, onEnabled;
        [NonSerialized] internal List<Coroutine> routines = new List<Coroutine>();

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (go is null || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            routines.RemoveAll(r => r.done);
            var c = FrameLoop.Begin(routine, this);
            routines.Add(c);
            return c;
        }

        public void Invoke(string methodName, float time)
        {
            FrameLoop.invokes.Add((this, methodName, Time.time + time));
        }

        internal void StopRoutines()
        {
            routines.ForEach(r => r.done = true);
            routines.Clear();
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    // Yield null or a number: next frame; WaitForSeconds; an IEnumerator runs nested.
    public sealed class Coroutine : IDisposable
    {
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal MonoBehaviour owner;
        internal bool done;
        internal int frame = -1;
        float wakeAt;

        internal Coroutine(IEnumerator routine)
        {
            stack.Push(routine);
        }

        public void Dispose() => done = true;

        internal void Step()
        {
            frame = FrameLoop.frame;
            if (Time.time < wakeAt)
            {
                return;
            }
            while (!done)
            {
                var top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    done = true;
                    Debug.LogException(e);
                    break;
                }
                if (!more)
                {
                    stack.Pop();
                    done = done || stack.Count == 0;
                    continue;
                }
                switch (top.Current)
                {
                    case IEnumerator nested:
                        stack.Push(nested);
                        break;
                    case WaitForSeconds w:
                        wakeAt = Time.time + w.seconds;
                        return;
                    // Anything else resumes on the next frame, including a Coroutine returned by
                    // StartCoroutine, while Unity waits for that coroutine to finish.
                    default:
                        return;
                }
            }
        }
    }
}
