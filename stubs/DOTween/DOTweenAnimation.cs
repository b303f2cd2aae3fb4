// Stand-in for DOTween: the DOTweenAnimation component, a local move between where the object starts and endValueV3.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public float delay;
        public float duration = 1;
        public Vector3 endValueV3;

        [NonSerialized]
        Vector3 from;
        [NonSerialized]
        bool hasFrom;
        [NonSerialized]
        Tween tween;

        void Awake()
        {
            from = transform.localPosition;
            hasFrom = true;
        }

        // The starting position, read now if Awake has not run yet (the object was never active).
        Vector3 From
        {
            get
            {
                if (!hasFrom)
                {
                    Awake();
                }
                return from;
            }
        }

        public void DORewind()
        {
            DOKill();
            transform.localPosition = From;
        }

        public void DOPlayForward()
        {
            Play(endValueV3);
        }

        public void DOPlayBackwards()
        {
            Play(From);
        }

        public void DORestart()
        {
            DORewind();
            Play(endValueV3);
        }

        public void DOKill()
        {
            tween?.Kill();
            tween = null;
        }

        void Play(Vector3 end)
        {
            _ = From; // taken before the object moves
            DOKill();
            tween = Tween.Vector(this, () => transform.localPosition, v => transform.localPosition = v, end,
                duration, delay);
        }
    }
}
