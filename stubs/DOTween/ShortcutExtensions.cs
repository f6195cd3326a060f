// Stand-in for DOTween (Demigiant, namespace DG.Tweening): the shortcut extensions on Transform and
// Component (ShortcutExtensions) and on the UI types (DOTweenModuleUI) that the game calls.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        internal static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        internal static Vector2 Lerp(Vector2 a, Vector2 b, float t)
        {
            return new Vector2(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t));
        }

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t), Lerp(a.z, b.z, t));
        }

        internal static Color Lerp(Color a, Color b, float t)
        {
            return new Color(Lerp(a.r, b.r, t), Lerp(a.g, b.g, t), Lerp(a.b, b.b, t), Lerp(a.a, b.a, t));
        }

        // RotateMode.Fast: each angle of the end turns the short way (at most 180 degrees) from the start.
        static Vector3 ShortWay(Vector3 start, Vector3 end)
        {
            return new Vector3(start.x + DeltaAngle(start.x, end.x), start.y + DeltaAngle(start.y, end.y),
                start.z + DeltaAngle(start.z, end.z));
        }

        static float DeltaAngle(float from, float to)
        {
            return ((to - from) % 360f + 540f) % 360f - 180f;
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return new TweenerCore<Vector3>(target, () => target.position, v => target.position = v, endValue, duration, Lerp);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return new TweenerCore<Vector3>(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, Lerp);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return new TweenerCore<Vector3>(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration, Lerp,
                mode == RotateMode.Fast ? ShortWay : null);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return new TweenerCore<Vector3>(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration, Lerp,
                mode == RotateMode.Fast ? ShortWay : null);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new TweenerCore<Vector3>(target, () => target.localScale, v => target.localScale = v, endValue, duration, Lerp);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return new TweenerCore<float>(target, () => target.localScale.x, v =>
            {
                Vector3 s = target.localScale;
                s.x = v;
                target.localScale = s;
            }, endValue, duration, Lerp);
        }

        // Kills the tweens started on this target; with complete, they first jump to their end (OnComplete runs).
        public static int DOKill(this Component target, bool complete = false)
        {
            // Only tweens whose target is this same component are matched here, while DOTween's
            // DOKill also kills tweens whose id is the component.
            return DOTween.Kill(target, complete);
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return new TweenerCore<float>(target, () => target.color.a, v =>
            {
                Color c = target.color;
                c.a = v;
                target.color = c;
            }, endValue, duration, ShortcutExtensions.Lerp);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return new TweenerCore<Color>(target, () => target.color, v => target.color = v, endValue, duration, ShortcutExtensions.Lerp);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            endValue = endValue > 1f ? 1f : (endValue < 0f ? 0f : endValue);
            return new TweenerCore<float>(target, () => target.fillAmount, v => target.fillAmount = v, endValue, duration, ShortcutExtensions.Lerp);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return new TweenerCore<Vector2>(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, ShortcutExtensions.Lerp);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return new TweenerCore<float>(target, () => target.anchoredPosition.x, v =>
            {
                Vector2 p = target.anchoredPosition;
                p.x = v;
                target.anchoredPosition = p;
            }, endValue, duration, ShortcutExtensions.Lerp);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return new TweenerCore<float>(target, () => target.anchoredPosition.y, v =>
            {
                Vector2 p = target.anchoredPosition;
                p.y = v;
                target.anchoredPosition = p;
            }, endValue, duration, ShortcutExtensions.Lerp);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            return new TweenerCore<Vector2>(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration, ShortcutExtensions.Lerp);
        }
    }
}
