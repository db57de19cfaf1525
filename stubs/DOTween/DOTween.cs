// Stand-in for the DOTween library: tweens and sequences in a list that one hidden manager object advances each frame in scaled time.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Only three eases, two loop types and two rotate modes exist in this stub, while DOTween
    /// offers many more of each.
    /// </summary>
    public enum Ease { Linear, InExpo, OutQuad }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast, LocalAxisAdd }
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal object target;
        internal float delay, duration, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool active = true, playing = true, started, completed;
        internal TweenCallback onStart, onComplete;

        internal float Full => loops < 0 ? float.PositiveInfinity : duration * loops;

        internal abstract void Startup();
        internal abstract void Render(float p);

        // Puts the tween at time t after its delay, starting it first; true once it has ended.
        internal bool Goto(float t)
        {
            if (!started)
            {
                started = true;
                Startup();
                onStart?.Invoke();
            }
            elapsed = t;
            bool end = t >= Full;
            t = Math.Min(t, Full);
            int loop = duration > 0 ? (int)(t / duration) : 0;
            float p = duration > 0 ? t / duration - loop : 1;
            if (end && loop > 0 && p == 0)
            {
                loop--;
                p = 1;
            }
            Render(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - p : p);
            if (end && !completed)
            {
                completed = true;
                onComplete?.Invoke();
            }
            return end;
        }
    }

    // A tween of values: setup captures the start values when the tween starts and returns the
    // function that applies an eased fraction.
    public class Tweener : Tween
    {
        internal Func<Action<float>> setup;
        Action<float> apply;

        internal override void Startup() { apply = setup(); }

        internal override void Render(float p)
        {
            apply(ease == Ease.Linear ? p : ease == Ease.InExpo ? (p <= 0 ? 0 : (float)Math.Pow(2, 10 * p - 10)) : 1 - (1 - p) * (1 - p));
        }
    }

    public sealed class Sequence : Tween
    {
        internal readonly List<(float at, Tween t)> items = new List<(float at, Tween t)>();
        internal float lastInsert;

        internal override void Startup() { }

        internal override void Render(float p)
        {
            float pos = p * duration;
            foreach (var (at, t) in items)
            {
                if (pos >= at || t.started)
                {
                    t.Goto(Math.Max(0, pos - at));
                }
            }
        }

        // A nested tween leaves the manager's list, its delay becomes part of its place, and an
        // endless loop counts as one.
        internal Sequence Add(float at, Tween t)
        {
            DOTween.Tweens.Remove(t);
            at += t.delay;
            t.delay = 0;
            lastInsert = at;
            if (t.loops < 0)
            {
                t.loops = 1;
            }
            duration = Math.Max(duration, at + t.Full);
            items.Add((at, t));
            return this;
        }
    }

    public static class DOTween
    {
        static DOTweenComponent manager;

        internal static List<Tween> Tweens
        {
            get
            {
                if (manager == null)
                {
                    var go = new GameObject("[DOTween]");
                    UnityEngine.Object.DontDestroyOnLoad(go);
                    manager = go.AddComponent<DOTweenComponent>();
                }
                return manager.tweens;
            }
        }

        internal static Tweener Make(object target, float duration, Func<Action<float>> setup)
        {
            var t = new Tweener { target = target, duration = duration, setup = setup };
            Tweens.Add(t);
            return t;
        }

        public static Sequence Sequence()
        {
            var s = new Sequence { ease = Ease.Linear };
            Tweens.Add(s);
            return s;
        }

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            return Make(null, duration, () =>
            {
                float s = getter();
                return p => setter(s + (endValue - s) * p);
            });
        }

        public static bool IsTweening(object target)
        {
            return Tweens.Exists(t => t.active && t.target == target);
        }

        /// <summary>
        /// This Kill returns nothing, unlike DOTween's, which returns the number of tweens it
        /// killed.
        /// </summary>
        public static void Kill(object target)
        {
            foreach (Tween t in Tweens)
            {
                if (t.target == target)
                {
                    t.active = false;
                }
            }
        }
    }

    class DOTweenComponent : MonoBehaviour
    {
        internal readonly List<Tween> tweens = new List<Tween>();

        void Update()
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active || !t.playing)
                {
                    continue;
                }
                // As DOTween's safe mode: a tween whose target was destroyed is killed.
                if (t.target is UnityEngine.Object o && o == null)
                {
                    t.active = false;
                    continue;
                }
                float dt = Time.deltaTime;
                if (t.delay > 0)
                {
                    t.delay -= dt;
                    if (t.delay > 0)
                    {
                        continue;
                    }
                    dt = -t.delay;
                    t.delay = 0;
                }
                if (t.Goto(t.elapsed + dt))
                {
                    t.active = false;
                }
            }
            tweens.RemoveAll(t => !t.active);
        }
    }

    public static class TweenExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null)
            {
                t.ease = ease;
            }
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t != null)
            {
                t.loops = loops == 0 ? 1 : loops;
                t.loopType = loopType;
            }
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null)
            {
                t.delay = delay;
            }
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null)
            {
                t.onStart = action;
            }
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null)
            {
                t.onComplete = action;
            }
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            return s == null || !s.active || t == null ? s : s.Add(s.duration, t);
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            return s == null || !s.active || t == null ? s : s.Add(s.lastInsert, t);
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            return s == null || !s.active || t == null ? s : s.Add(atPosition, t);
        }

        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active)
            {
                return;
            }
            if (complete && t.loops >= 0)
            {
                t.Goto(t.Full);
            }
            t.active = false;
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && t.active && t.playing;
        }

        public static Tweener DOScale(this Transform tr, float endValue, float duration)
        {
            return DOTween.Make(tr, duration, () =>
            {
                Vector3 s = tr.localScale;
                Vector3 e = new Vector3(endValue, endValue, endValue);
                return p => tr.localScale = s + (e - s) * p;
            });
        }

        public static Tweener DOLocalMoveY(this Transform tr, float endValue, float duration)
        {
            return DOTween.Make(tr, duration, () =>
            {
                float s = tr.localPosition.y;
                return p =>
                {
                    Vector3 v = tr.localPosition;
                    tr.localPosition = new Vector3(v.x, s + (endValue - s) * p, v.z);
                };
            });
        }

        // Fast turns the short way to the given angles; LocalAxisAdd adds them about the local axes.
        public static Tweener DOLocalRotate(this Transform tr, Vector3 endValue, float duration, RotateMode mode)
        {
            return DOTween.Make(tr, duration, () =>
            {
                Quaternion s = tr.localRotation;
                Quaternion e = Quaternion.Euler(endValue);
                if (mode == RotateMode.Fast)
                {
                    return p => tr.localRotation = Quaternion.Lerp(s, e, p);
                }
                return p => tr.localRotation = s * Quaternion.Euler(endValue * p);
            });
        }

        /// <summary>
        /// DOKill here takes no complete flag and returns nothing, unlike DOTween's, which takes
        /// one and returns the number killed.
        /// </summary>
        public static void DOKill(this Component target)
        {
            DOTween.Kill(target);
        }

        public static Tweener DOPitch(this AudioSource a, float endValue, float duration)
        {
            return DOTween.Make(a, duration, () =>
            {
                float s = a.pitch;
                return p => a.pitch = s + (endValue - s) * p;
            });
        }

        public static Tweener DOFade(this AudioSource a, float endValue, float duration)
        {
            return DOTween.Make(a, duration, () =>
            {
                float s = a.volume;
                return p => a.volume = s + (endValue - s) * p;
            });
        }

        public static Tweener DOFade(this Image g, float endValue, float duration)
        {
            return DOTween.Make(g, duration, () =>
            {
                float s = g.color.a;
                return p => g.color = new Color(g.color.r, g.color.g, g.color.b, s + (endValue - s) * p);
            });
        }

        public static Tweener DOFade(this Text g, float endValue, float duration)
        {
            return DOTween.Make(g, duration, () =>
            {
                float s = g.color.a;
                return p => g.color = new Color(g.color.r, g.color.g, g.color.b, s + (endValue - s) * p);
            });
        }
    }

    // The path component: moves its object from where it is through the way points (local
    // positions, straight lines at even speed) in duration seconds, loops times (-1: for ever).
    public class DOTweenPath : MonoBehaviour
    {
        public List<Vector3> wps = new List<Vector3>();
        public float duration = 1;
        public int loops = 1;
        Tween tween;

        public void DOPlay()
        {
            if (tween == null || !tween.active)
            {
                Transform tr = transform;
                tween = DOTween.Make(tr, duration, () =>
                {
                    var pts = new List<Vector3> { tr.localPosition };
                    pts.AddRange(wps);
                    float length = 0;
                    for (int i = 1; i < pts.Count; i++)
                    {
                        length += (pts[i] - pts[i - 1]).magnitude;
                    }
                    return p =>
                    {
                        float d = p * length;
                        for (int i = 1; i < pts.Count; i++)
                        {
                            float seg = (pts[i] - pts[i - 1]).magnitude;
                            if (d <= seg || i == pts.Count - 1)
                            {
                                tr.localPosition = pts[i - 1] + (pts[i] - pts[i - 1]) * (seg > 0 ? Math.Min(d / seg, 1) : 1);
                                return;
                            }
                            d -= seg;
                        }
                    };
                }).SetEase(Ease.Linear).SetLoops(loops, LoopType.Restart);
            }
            tween.playing = true;
        }

        public void DOPause()
        {
            if (tween != null)
            {
                tween.playing = false;
            }
        }
    }
}
