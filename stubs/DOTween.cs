// Stand-in for DOTween (DG.Tweening): the two tweens this game calls. The value moves each frame
// of the host's frame step; OnComplete runs at the end; Kill stops without it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        InBack,
    }

    public class Tweener
    {
        internal static List<Tweener> running = new List<Tweener>();

        private float duration, elapsed;
        private Action<float> apply;
        /// <summary>
        /// Tweens start as Linear in this stub; DOTween's default ease is OutQuad unless it is
        /// changed.
        /// </summary>
        private Ease ease = Ease.Linear;
        private TweenCallback onComplete;

        internal Tweener(float duration, Action<float> apply)
        {
            this.duration = duration;
            this.apply = apply;
            running.Add(this);
        }

        public void Kill() { running.Remove(this); }

        public Tweener SetEase(Ease value)
        {
            ease = value;
            return this;
        }

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        internal static void Step(float deltaTime)
        {
            foreach (Tweener t in running.ToArray())
            {
                if (!running.Contains(t)) continue;
                t.elapsed += deltaTime;
                float p = Math.Min(1f, t.elapsed / t.duration);
                // InBack backs off a little before it moves to the end.
                t.apply(t.ease == Ease.InBack ? p * p * (2.70158f * p - 1.70158f) : p);
                if (p < 1f) continue;
                running.Remove(t);
                t.onComplete?.Invoke();
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform transform, Vector3 end, float duration)
        {
            Vector3 a = transform.position;
            return new Tweener(duration, p => transform.position = new Vector3(a.x + (end.x - a.x) * p, a.y + (end.y - a.y) * p, a.z + (end.z - a.z) * p));
        }

        public static Tweener DOAnchorPosX(this RectTransform transform, float end, float duration)
        {
            float a = transform.anchoredPosition.x;
            return new Tweener(duration, p => transform.anchoredPosition = new Vector2(a + (end - a) * p, transform.anchoredPosition.y));
        }
    }
}
