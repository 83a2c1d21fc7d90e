/*
 * Tweens a RectTransform's anchored position from from to to, driven by the uTweener base through
 * OnUpdate. Begin adds or reuses the component on an object, sets its range, duration and delay,
 * and jumps straight to the end when the duration is zero or less.
 */
using UnityEngine;

namespace uTools
{
    /// <summary>
    /// 坐标移动(uGui)
    /// </summary>
    [AddComponentMenu("uTools/Tween/Tween Anchored Position(uTools)")]
    public class uTweenAnchoredPosition : uTweener
    {
        public Vector3 from;
        public Vector3 to;

        Vector3 enterFrom;
        Vector3 enterTo;
        Vector3 exitFrom;
        Vector3 exitTo;
        RectTransform mRectTransform;

        public RectTransform cachedRectTransform
        {
            get
            {
                // The RectTransform is looked up once and reused.
                if (mRectTransform == null)
                {
                    mRectTransform = GetComponent<RectTransform>();
                }
                return mRectTransform;
            }
        }

        /// <summary>
        /// anchoredPosition is two-dimensional, so setting drops z and reading returns z as 0.
        /// </summary>
        public Vector3 value
        {
            get
            {
                return cachedRectTransform.anchoredPosition;
            }
            set
            {
                cachedRectTransform.anchoredPosition = value;
            }

        }

        void Awake()
        {
            //enter
            enterFrom = from;
            enterTo = to;

            //exit
            exitFrom = to;
            exitTo = from;

            // Starts disabled, so no tween updates run until the component is enabled.
            enabled = false;
        }

        protected override void OnUpdate(float factor, bool isFinished)
        {
            // Linear blend: from (0,0,0) to (100,0,0) at factor 0.25 gives (25,0,0); factors
            // outside 0 to 1 extrapolate past the ends.
            value = from + factor * (to - from);
        }

        static public uTweenAnchoredPosition Begin(GameObject go, Vector3 from, Vector3 to, float duration = 1f, float delay = 0f)
        {
            uTweenAnchoredPosition comp = uTweener.Begin<uTweenAnchoredPosition>(go, duration);
            comp.from = from;
            comp.to = to;
            comp.duration = duration;
            comp.delay = delay;
            // For zero or negative duration the final position is sampled at once and the
            // component is disabled so no further updates run.
            if (duration <= 0)
            {
                comp.Sample(1, true);
                comp.enabled = false;
            }
            return comp;
        }
    }
}
