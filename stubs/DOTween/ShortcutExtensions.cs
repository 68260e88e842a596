// Replacement for DOTween's shortcut extensions (DG.Tweening): the DO* tweens on transforms, UI graphics and
// canvas groups that the game calls; start values are taken when the tween first steps.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Vector3 Lerp(Vector3 a, Vector3 b, float e) => a + (b - a) * e;
        static Vector3 Snap(Vector3 v, bool snapping) => snapping ? new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z)) : v;
        static float Wrap(float angle) => ((angle % 360 + 540) % 360) - 180;

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            new Tweener(target, duration, () => { var from = target.position; return e => target.position = Snap(Lerp(from, endValue, e), snapping); });

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            new Tweener(target, duration, () => { var from = target.localPosition; return e => target.localPosition = Snap(Lerp(from, endValue, e), snapping); });

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            new Tweener(target, duration, () => { var from = target.localScale; return e => target.localScale = Lerp(from, endValue, e); });

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Rotate(target, endValue, duration, mode, false);

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Rotate(target, endValue, duration, mode, true);

        static Tweener Rotate(Transform target, Vector3 endValue, float duration, RotateMode mode, bool local) =>
            new Tweener(target, duration, () =>
            {
                Action<Quaternion> set = q => { if (local) target.localRotation = q; else target.rotation = q; };
                Quaternion fromRotation = local ? target.localRotation : target.rotation;
                Vector3 from = local ? target.localEulerAngles : target.eulerAngles, by = endValue - from;
                switch (mode)
                {
                    case RotateMode.LocalAxisAdd: return e => set(fromRotation * Quaternion.Euler(endValue * e));
                    case RotateMode.WorldAxisAdd: return e => set(Quaternion.Euler(endValue * e) * fromRotation);
                    case RotateMode.Fast: by = new Vector3(Wrap(by.x), Wrap(by.y), Wrap(by.z)); break;
                }
                return e => set(Quaternion.Euler(from + by * e));
            });

        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration) =>
            new Tweener(target, duration, () =>
            {
                Quaternion a = target.rotation, b = endValue;
                if (a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0) b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
                return e =>
                {
                    var q = new Quaternion(a.x + (b.x - a.x) * e, a.y + (b.y - a.y) * e, a.z + (b.z - a.z) * e, a.w + (b.w - a.w) * e);
                    float n = MathF.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
                    target.rotation = new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
                };
            });

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) =>
            new Tweener(target, duration, () =>
            {
                var from = target.localScale;
                return e =>
                {
                    float wave = MathF.Sin(vibrato * MathF.PI * e);
                    target.localScale = from + punch * ((wave < 0 ? wave * elasticity : wave) * (1 - e));
                };
            }).SetEase(Ease.Linear);

        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true) =>
            new Tweener(target, duration, () =>
            {
                var from = target.position;
                var random = new System.Random();
                return e =>
                {
                    // Here vibrato and randomness are never read. Each step moves the target to a
                    // new random point on a circle in the XY plane around its start, and the
                    // circle shrinks with fadeOut. DOTween instead uses vibrato for how much the
                    // shake vibrates and randomness for how random it is.
                    float angle = (float)(random.NextDouble() * 2 * Math.PI), size = e >= 1 ? 0 : strength * (fadeOut ? 1 - e : 1);
                    target.position = Snap(from + new Vector3(MathF.Cos(angle), MathF.Sin(angle), 0) * size, snapping);
                };
            }).SetEase(Ease.Linear);

        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            new Tweener(target, duration, () =>
            {
                float from = target.color.a;
                return e => { var c = target.color; c.a = from + (endValue - from) * e; target.color = c; };
            });

        public static Tweener DOColor(this Graphic target, Color endValue, float duration) =>
            new Tweener(target, duration, () =>
            {
                var from = target.color;
                return e => target.color = new Color(from.r + (endValue.r - from.r) * e, from.g + (endValue.g - from.g) * e,
                    from.b + (endValue.b - from.b) * e, from.a + (endValue.a - from.a) * e);
            });

        public static Tweener DOFillAmount(this Image target, float endValue, float duration) =>
            new Tweener(target, duration, () => { float from = target.fillAmount; return e => target.fillAmount = from + (endValue - from) * e; });

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            new Tweener(target, duration, () => { float from = target.alpha; return e => target.alpha = from + (endValue - from) * e; });

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(t => t.target == (object)target, complete);
    }
}
