// Stand-in for the DOTween package (DG.Tweening): the alpha fades of CanvasGroup and UI Text that
// the game calls, with SetDelay and OnComplete, run by the engine's frame loop.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Fades run from one static list that the engine's after-update event advances each frame: Add
    /// hooks Update only once and empties the list when Engine.Generation has changed, and each
    /// tween reads its start value when its delay ends.
    /// </summary>
    public delegate void TweenCallback();

    public class Tween
    {
        internal Object target;
        internal float delay, duration, elapsed, from, to;
        internal bool started, complete;
        internal System.Func<float> get;
        internal System.Action<float> set;
        internal TweenCallback onComplete;
    }
    public class Tweener : Tween { }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static int generation = -1;
        internal static T Add<T>(T t) where T : Tween
        {
            if (generation != Engine.Generation) { generation = Engine.Generation; tweens.Clear(); }
            Engine.AfterUpdate -= Update;
            Engine.AfterUpdate += Update;
            tweens.Add(t);
            return t;
        }
        static void Update()
        {
            foreach (var t in tweens.ToList())
            {
                if (t.complete) continue;
                if (!t.target) { t.complete = true; tweens.Remove(t); continue; }
                t.elapsed += Time.deltaTime;
                if (t.elapsed < t.delay) continue;
                if (!t.started) { t.started = true; t.from = t.get(); }
                float k = t.duration <= 0 ? 1 : Mathf.Clamp01((t.elapsed - t.delay) / t.duration);
                float e = 1 - (1 - k) * (1 - k); // DOTween's default ease, OutQuad
                t.set(t.from + (t.to - t.from) * e);
                if (k >= 1)
                {
                    t.complete = true;
                    tweens.Remove(t);
                    t.onComplete?.Invoke();
                }
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        static Tweener Fade(Object target, System.Func<float> get, System.Action<float> set, float endValue, float duration) =>
            DOTween.Add(new Tweener { target = target, get = get, set = set, to = endValue, duration = duration });
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            Fade(target, () => target.alpha, a => target.alpha = a, endValue, duration);
        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            Fade(target, () => target.color.a, a => { var c = target.color; c.a = a; target.color = c; }, endValue, duration);
    }
}
