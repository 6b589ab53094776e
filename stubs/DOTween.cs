// Stand-in for DOTween (DG.Tweening): DOTween.To with OnComplete, a linear tween that the engine stand-in
// advances every frame. Not DOTween; no registry serves it.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public class Tweener
    {
        internal Func<float> getter;
        internal Action<float> setter;
        internal float from, to, duration, elapsed;
        internal bool started;
        private Action onComplete;

        public Tweener OnComplete(Action action)
        {
            onComplete = action;
            return this;
        }

        internal void Step(float deltaTime)
        {
            if (!started)
                from = getter();
            started = true;
            elapsed += deltaTime;
            float t = duration > 0 ? Math.Min(1f, elapsed / duration) : 1f;
            setter(from + (to - from) * t);
            if (t < 1f)
                return;
            DOTween.tweens.Remove(this);
            onComplete?.Invoke();
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tweener> tweens = new List<Tweener>();

        /// <summary>Tweens a value from what getter gives at the next frame to endValue over duration seconds.</summary>
        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            var tween = new Tweener { getter = getter, setter = setter, to = endValue, duration = duration };
            tweens.Add(tween);
            return tween;
        }

        internal static void Update(float deltaTime)
        {
            foreach (var tween in tweens.ToArray())
                tween.Step(deltaTime);
        }

        internal static void Kill() { tweens.Clear(); }
    }
}
