// Stand-in for DOTween's shortcut extensions (DG.Tweening), not the library itself. Each tween has
// its receiver as target and reads its start value when it starts.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return TweenEngine.Add(target, () => target.position, v => target.position = v, endValue, duration, Vector3.Lerp);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return TweenEngine.Add(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, Vector3.Lerp);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return TweenEngine.Add(target, () => target.localPosition.y, v =>
            {
                Vector3 p = target.localPosition;
                p.y = v;
                target.localPosition = p;
            }, endValue, duration, Mathf.Lerp);
        }

        public static Tweener DOMoveZ(this Transform target, float endValue, float duration)
        {
            return TweenEngine.Add(target, () => target.position.z, v =>
            {
                Vector3 p = target.position;
                p.z = v;
                target.position = p;
            }, endValue, duration, Mathf.Lerp);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return TweenEngine.Add(target, () => target.localScale, v => target.localScale = v, endValue, duration, Vector3.Lerp);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        // Fast mode: the shortest way to the end rotation.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            // In this stub mode is ignored, so every mode takes the shortest way, unlike DOTween,
            // where FastBeyond360 turns the full angle and the add modes add to the current
            // rotation.
            return target.DORotateQuaternion(Quaternion.Euler(endValue), duration);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            // mode is ignored here too, unlike DOTween.
            return target.DOLocalRotateQuaternion(Quaternion.Euler(endValue), duration);
        }

        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            return TweenEngine.Add(target, () => target.rotation, v => target.rotation = v, endValue, duration, Quaternion.Lerp);
        }

        public static Tweener DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            return TweenEngine.Add(target, () => target.localRotation, v => target.localRotation = v, endValue, duration, Quaternion.Lerp);
        }

        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            return TweenEngine.Add(target, () => target.volume, v => target.volume = v, endValue, duration, Mathf.Lerp);
        }

        // Goes from startValue (not the current colours) to endValue.
        public static Tweener DOColor(this LineRenderer target, Color2 startValue, Color2 endValue, float duration)
        {
            return TweenEngine.Add(target, () => startValue, v =>
            {
                target.startColor = v.ca;
                target.endColor = v.cb;
            }, endValue, duration, (a, b, k) => new Color2(Color.Lerp(a.ca, b.ca, k), Color.Lerp(a.cb, b.cb, k)));
        }

        public static int DOKill(this Component target, bool complete = false) { return TweenEngine.Kill(target, complete); }
    }
}
