using UnityEngine;

namespace uTools
{
    /// <summary>
    /// Base of the tweens. After delay, the factor runs from 0 to 1 over duration; each frame it is
    /// handed to OnUpdate through Sample, and at 1 the tween disables itself.
    /// </summary>
    public abstract class uTweener : MonoBehaviour
    {
        public float delay = 0f;
        public float duration = 1f;

        bool mStarted = false;
        float mStartTime = 0f;

        void Update()
        {
            // The start is taken at the first frame after Begin, so a delay set after Begin counts.
            if (!mStarted)
            {
                mStarted = true;
                mStartTime = Time.time + delay;
            }
            if (Time.time < mStartTime) return;

            float factor = duration > 0f ? Mathf.Clamp01((Time.time - mStartTime) / duration) : 1f;
            bool isFinished = factor >= 1f;
            Sample(factor, isFinished);
            if (isFinished) enabled = false;
        }

        public void Sample(float factor, bool isFinished)
        {
            OnUpdate(factor, isFinished);
        }

        protected abstract void OnUpdate(float factor, bool isFinished);

        /// <summary>
        /// Gets the tween on go, or adds it, and starts it over. enabled is set after AddComponent,
        /// because a tween may disable itself in Awake.
        /// </summary>
        static public T Begin<T>(GameObject go, float duration) where T : uTweener
        {
            T comp = go.GetComponent<T>();
            if (comp == null) comp = go.AddComponent<T>();
            comp.mStarted = false;
            comp.duration = duration;
            comp.enabled = true;
            return comp;
        }
    }
}
