// Stand-in for DOTween (DG.Tweening): Tween, Tweener, TweenerCore, the option tags, the settings extensions
// (SetEase, OnComplete) and the hidden runner that advances every tween in engine time.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { OutBack }

    public enum RotateMode { Fast, LocalAxisAdd }

    /// <summary>A running tween: it reaches its end once its duration has passed, then calls OnComplete.</summary>
    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal float duration;
        internal float startTime;
        internal bool started;
        internal TweenCallback onComplete;

        /// <summary>Reads the start value, the first time the tween is advanced.</summary>
        internal abstract void Startup();
        /// <summary>Sets the value at the given fraction (0..1) of the way.</summary>
        internal abstract void Apply(float fraction);
    }

    public abstract class Tweener : Tween
    {
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>Easing is not modelled: values move linearly and end exactly on the end value.</summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }
    }

    /// <summary>The hidden object whose Update advances all tweens; made on the first tween, kept across scenes.</summary>
    internal sealed class TweenRunner : MonoBehaviour
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static TweenRunner instance;

        internal static T Start<T>(T tween) where T : Tween
        {
            if (instance == null)
            {
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<TweenRunner>();
            }
            tween.startTime = Time.time;
            tweens.Add(tween);
            return tween;
        }

        void Update()
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.target == null)
                {
                    tweens.Remove(t);
                    continue;
                }
                try
                {
                    if (!t.started)
                    {
                        t.started = true;
                        t.Startup();
                    }
                    if (Time.time >= t.startTime + t.duration)
                    {
                        tweens.Remove(t);
                        t.Apply(1f);
                        if (t.onComplete != null) t.onComplete();
                    }
                    else t.Apply((Time.time - t.startTime) / t.duration);
                }
                catch (Exception e)
                {
                    tweens.Remove(t);
                    Debug.LogException(e);
                }
            }
        }
    }
}

namespace DG.Tweening.Core
{
    /// <summary>A tween of one value of type T1 towards an end value of type T2, read and written through delegates.</summary>
    public sealed class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        readonly Func<T1> getter;
        readonly Action<T1> setter;
        readonly Func<T1, T2, float, T1> between;
        readonly T2 endValue;
        T1 startValue;

        internal TweenerCore(UnityEngine.Object target, Func<T1> getter, Action<T1> setter, T2 endValue, float duration, Func<T1, T2, float, T1> between)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.between = between;
        }

        internal override void Startup() { startValue = getter(); }
        internal override void Apply(float fraction) { setter(between(startValue, endValue, fraction)); }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions { }
    public struct VectorOptions { }
    public struct QuaternionOptions { }
    public struct NoOptions { }
}
