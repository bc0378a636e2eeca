// Stand-in for the DOTween plug-in (DG.Tweening): scale tweens that run on the host's frame loop.
// Easing curves are a rendering detail and are ignored: the value moves linearly.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, OutBack, OutBounce }

    public class Tweener
    {
        readonly Transform target;
        readonly Vector3 to;
        readonly float duration;
        float delay, elapsed;
        bool begun;
        Vector3 from;
        Action onComplete;

        internal Tweener(Transform target, Vector3 to, float duration)
        {
            this.target = target;
            this.to = to;
            this.duration = duration;
            Host.Tweens.Add(Step);
        }

        public Tweener SetDelay(float delay)
        {
            this.delay = delay;
            return this;
        }

        public Tweener SetEase(Ease ease) => this;

        public Tweener OnComplete(Action action)
        {
            onComplete = action;
            return this;
        }

        // Returns true when done; a tween dies with its target.
        bool Step(float dt)
        {
            if (target == null) return true;
            elapsed += dt;
            if (elapsed < delay) return false;
            if (!begun) from = target.localScale;
            begun = true;
            float t = duration > 0 ? Math.Min(1, (elapsed - delay) / duration) : 1;
            target.localScale = from + (to - from) * t;
            if (t < 1) return false;
            onComplete?.Invoke();
            return true;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            new Tweener(target, endValue, duration);

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            new Tweener(target, new Vector3(endValue, endValue, endValue), duration);
    }
}
