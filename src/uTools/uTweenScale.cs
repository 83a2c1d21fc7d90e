/*
 * Scales this object's RectTransform linearly between two vectors, zero to one by default, as the
 * base tweener supplies the factor. The RectTransform is looked up once and then cached. Begin
 * sets it up on a GameObject; with a duration of zero or less, it jumps to the end scale and
 * disables itself.
 */
using UnityEngine;

namespace uTools
{
    [AddComponentMenu("uTools/Tween/Tween Scale(uTools)")]
    public class uTweenScale : uTweener
    {
        public Vector3 from = Vector3.zero;
        public Vector3 to = Vector3.one;

        private RectTransform mRectTransform;

        public uTweenScale()
        {
        }

        public RectTransform cachedRectTransform
        {
            get
            {
                if (mRectTransform == null)
                {
                    mRectTransform = GetComponent<RectTransform>();
                }
                return mRectTransform;
            }
        }

        public Vector3 value
        {
            get { return cachedRectTransform.localScale; }
            set { cachedRectTransform.localScale = value; }
        }
        /// <summary>
        /// Interpolate and update the transform's scale.
        /// </summary>
        protected override void OnUpdate(float factor, bool isFinished)
        {
            // From (0,0,0) to (1,1,1), a factor of 0.25 gives (0.25,0.25,0.25); nothing here
            // clamps the factor.
            value = from + factor * (to - from);
        }

        static public uTweenScale Begin(GameObject go, Vector3 from, Vector3 to, float duration = 1.0f, float delay = 0.0f)
        {
            uTweenScale comp = uTweener.Begin<uTweenScale>(go, duration);
            comp.from = from;
            comp.to = to;
            comp.duration = duration;
            comp.delay = delay;

            if (duration <= 0f)
            {
                comp.Sample(1f, true);
                comp.enabled = false;
            }
            return comp;
        }
    }
}
