// Small working replacement for DOTween (DG.Tweening), own code written from the scripts' calls:
// tweens, sequences, eases and delayed calls, ticked once a frame by one runner kept across scene loads.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        InBack,
        OutBack,
    }

    public enum RotateMode
    {
        FastBeyond360,
    }

    public class Tween
    {
        internal float duration, elapsed;
        internal Ease ease;
        internal System.Action start;
        internal System.Action<float> update;
        internal TweenCallback onComplete;
        private readonly Object target;
        private bool started, ended;
        internal float Next => started ? elapsed + Time.deltaTime : 0;

        internal Tween(float duration, Object target = null)
        {
            this.duration = duration;
            this.target = target;
            TweenRunner.Get().tweens.Add(this);
        }

        /// <summary>Plays the tween to a time from its start; true once it has ended. A tween whose target is destroyed ends silently.</summary>
        internal bool Goto(float time)
        {
            if (ended || (target is not null && !target))
            {
                return ended = true;
            }
            if (!started)
            {
                started = true;
                start?.Invoke();
            }
            elapsed = time;
            update?.Invoke(Eased(duration > 0 ? Mathf.Clamp01(time / duration) : 1));
            if (time < duration - 0.001f)
            {
                return false;
            }
            ended = true;
            onComplete?.Invoke();
            return true;
        }

        private float Eased(float t)
        {
            const float c1 = 1.70158f, c3 = c1 + 1;
            return ease switch
            {
                Ease.InBack => c3 * t * t * t - c1 * t * t,
                Ease.OutBack => 1 + c3 * (t - 1) * (t - 1) * (t - 1) + c1 * (t - 1) * (t - 1),
                _ => t,
            };
        }

        public void Kill() => ended = true;
    }

    /// <summary>Plays its tweens itself: appended ones one after another, a joined one with the last appended.</summary>
    public class Sequence : Tween
    {
        private readonly List<(float at, Tween tween)> items = new List<(float at, Tween tween)>();
        private float lastStart;

        internal Sequence() : base(0)
        {
            update = _ => items.Where(i => elapsed >= i.at).ToList().ForEach(i => i.tween.Goto(elapsed - i.at));
        }

        public Sequence Append(Tween tween)
        {
            lastStart = duration;
            return Join(tween);
        }

        public Sequence Join(Tween tween)
        {
            TweenRunner.Get().tweens.Remove(tween);
            items.Add((lastStart, tween));
            duration = System.Math.Max(duration, lastStart + tween.duration);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }
    }

    /// <summary>A tween starts on the frame it is made and first moves on the next.</summary>
    internal class TweenRunner : MonoBehaviour
    {
        internal readonly List<Tween> tweens = new List<Tween>();

        internal static TweenRunner Get()
        {
            var runner = FindObjectOfType<TweenRunner>();
            if (runner == null)
            {
                runner = new GameObject("DOTween").AddComponent<TweenRunner>();
                DontDestroyOnLoad(runner);
            }
            return runner;
        }

        private void LateUpdate()
        {
            tweens.ToList().Where(t => t.Goto(t.Next)).ToList().ForEach(t => tweens.Remove(t));
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback) => new Tween(delay) { onComplete = callback };
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>A tween of a value that it reads when it starts to play; at(from, t) gives the value at eased time t.</summary>
        private static Tween To(Object target, float duration, System.Func<Vector3> get, System.Action<Vector3> set,
            System.Func<Vector3, float, Vector3> at)
        {
            var from = Vector3.zero;
            return new Tween(duration, target) { start = () => from = get(), update = t => set(at(from, t)) };
        }

        private static Tween Position(Transform target, float duration, System.Func<Vector3, float, Vector3> at) =>
            To(target, duration, () => target.position, v => target.position = v, at);

        private static Vector3 Lerp(Vector3 from, Vector3 to, float t) => from + (to - from) * t;

        private static Vector3 LerpY(Vector3 from, float y, float t) => Lerp(from, new Vector3(from.x, y, from.z), t);

        public static Tween DOMove(this Transform target, Vector3 endValue, float duration) =>
            Position(target, duration, (from, t) => Lerp(from, endValue, t));

        public static Tween DOMoveY(this Transform target, float endValue, float duration) =>
            Position(target, duration, (from, t) => LerpY(from, endValue, t));

        /// <summary>Moves to the end point along numJumps arcs of the given height.</summary>
        public static Tween DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration) =>
            Position(target, duration, (from, t) =>
            {
                var arc = t * numJumps % 1;
                return Lerp(from, endValue, t) + Vector3.up * (4 * jumpPower * arc * (1 - arc));
            });

        /// <summary>Moves about its start by at most strength, fading, and ends where it began.</summary>
        public static Tween DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10,
            float randomness = 90) =>
            Position(target, duration, (from, t) =>
            {
                var angle = Random.Range(0, 2 * System.MathF.PI);
                return from + new Vector3(System.MathF.Cos(angle), System.MathF.Sin(angle)) * strength * (1 - t);
            });

        public static Tween DOScale(this Transform target, Vector3 endValue, float duration) =>
            To(target, duration, () => target.localScale, v => target.localScale = v, (from, t) => Lerp(from, endValue, t));

        public static Tween DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        /// <summary>Turns from the current angles through the whole signed difference to the end value.</summary>
        public static Tween DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode) =>
            To(target, duration, () => target.eulerAngles, v => target.eulerAngles = v, (from, t) => Lerp(from, endValue, t));

        public static Tween DOAnchorPosY(this RectTransform target, float endValue, float duration) =>
            To(target, duration, () => target.anchoredPosition, v => target.anchoredPosition = v,
                (from, t) => LerpY(from, endValue, t));
    }
}
