/*
 * Tweens a plain float between two values and passes each result to ValueUpdate, which subclasses
 * override to apply it.
 */
using UnityEngine;

namespace uTools
{
    /// <summary>
    /// Tween the float value 。（数值变化）
    /// </summary>
    public class uTweenValue : uTweener
    {
        public float from;
        public float to;
        float mValue;
        #region Properties
        public float value
        {
            get
            {
                return mValue;
            }
            set
            {
                mValue = value;
            }
        }
        #endregion
        #region virtual functions
        protected virtual void ValueUpdate(float value, bool isFinished) { }

        protected override void OnUpdate(float factor, bool isFinished)
        {
            // From 10 to 20, a factor of 0.3 gives 13, which is then passed on together with the
            // finished flag.
            value = from + factor * (to - from);
            ValueUpdate(value, isFinished);
        }
        #endregion

    }
}
