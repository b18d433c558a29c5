// Stand-in for DOTween's shortcut extensions (DG.Tweening.ShortcutExtensions): the DOxxx methods the game calls on
// Transform and Image; each moves its value linearly and ends on the end value.
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return TweenRunner.Start(new TweenerCore<Vector3, Vector3, VectorOptions>(target,
                () => target.position, v => target.position = snapping ? Snap(v) : v,
                endValue, duration, Vector3.Lerp));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return TweenRunner.Start(new TweenerCore<Vector3, Vector3, VectorOptions>(target,
                () => target.localPosition,
                v => target.localPosition = new Vector3(v.x, target.localPosition.y, target.localPosition.z),
                new Vector3(endValue, 0f, 0f), duration, (s, e, f) => new Vector3(s.x + (e.x - s.x) * f, s.y, s.z)));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return TweenRunner.Start(new TweenerCore<Vector3, Vector3, VectorOptions>(target,
                () => target.localScale, v => target.localScale = v, endValue, duration, Vector3.Lerp));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(Vector3.one * endValue, duration);
        }

        /// <summary>Fast turns to the given euler angles; LocalAxisAdd turns by them about the object's own axes.</summary>
        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return TweenRunner.Start(new TweenerCore<Quaternion, Vector3, QuaternionOptions>(target,
                () => target.rotation, q => target.rotation = q, endValue, duration,
                mode == RotateMode.LocalAxisAdd
                    ? (s, e, f) => s * Quaternion.Euler(e * f)
                    : (s, e, f) => Quaternion.Slerp(s, Quaternion.Euler(e), f)));
        }

        public static TweenerCore<Quaternion, Quaternion, NoOptions> DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            return TweenRunner.Start(new TweenerCore<Quaternion, Quaternion, NoOptions>(target,
                () => target.rotation, q => target.rotation = q, endValue, duration, Quaternion.Slerp));
        }

        /// <summary>The shake itself is not modelled: the position stays where it was and is there at the end.</summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength, int vibrato, float randomness)
        {
            return TweenRunner.Start(new TweenerCore<Vector3, float, VectorOptions>(target,
                () => target.position, v => target.position = v, strength, duration, (s, e, f) => s));
        }

        /// <summary>The scale goes out by the punch and back linearly, ending on the scale it had.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            return TweenRunner.Start(new TweenerCore<Vector3, Vector3, VectorOptions>(target,
                () => target.localScale, v => target.localScale = v, punch, duration,
                (s, e, f) => s + e * (1f - Mathf.Abs(2f * f - 1f))));
        }

        /// <summary>The end value is kept within 0..1, as a fill amount is.</summary>
        public static TweenerCore<float, float, FloatOptions> DOFillAmount(this Image target, float endValue, float duration)
        {
            return TweenRunner.Start(new TweenerCore<float, float, FloatOptions>(target,
                () => target.fillAmount, v => target.fillAmount = v, Mathf.Clamp01(endValue), duration, Mathf.Lerp));
        }

        static Vector3 Snap(Vector3 v)
        {
            return new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z));
        }
    }
}
