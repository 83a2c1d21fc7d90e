/*
 * Moves an object's local position in a straight line between two points: uTweener computes the
 * factor each frame and hands it to OnUpdate, and Begin reuses or adds the component and restarts
 * it.
 */
using UnityEngine;

namespace uTools
{
    /// <summary>
    /// Moves the object's local position.
    /// </summary>
    [AddComponentMenu("uTools/Tween/Tween Position(uTools)")]
    public class uTweenPosition : uTweener
    {
        public Vector3 from;
        public Vector3 to;

        protected override void OnUpdate(float factor, bool isFinished)
        {
            // Straight-line interpolation: with from (0,0,0), to (4,2,0) and factor 0.5, the
            // position is (2,1,0).
            transform.localPosition = from + factor * (to - from);
        }

        static public uTweenPosition Begin(GameObject go, Vector3 from, Vector3 to, float duration = 1f, float delay = 0f)
        {
            uTweenPosition comp = uTweener.Begin<uTweenPosition>(go, duration);
            comp.from = from;
            comp.to = to;
            comp.duration = duration;
            comp.delay = delay;
            // A zero or negative duration jumps straight to the end position.
            if (duration <= 0f)
            {
                comp.Sample(1f, true);
                // Disabling stops uTweener's Update from sampling again.
                comp.enabled = false;
            }
            return comp;
        }
    }
}
