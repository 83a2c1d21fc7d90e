/*
 * Rotates a RectTransform by interpolating Euler angles between two vectors as the base tweener
 * drives the factor. When the target field is set, it is used instead of this object's own
 * RectTransform. Begin sets up the tween on a GameObject; with a duration of zero or less, it
 * applies the end rotation at once and disables the component.
 */
using UnityEngine;

namespace uTools
{
	[AddComponentMenu("uTools/Tween/Tween Rotation(uTools)")]
	public class uTweenRotation : uTweener
	{
		public Vector3 from;
		public Vector3 to;
		private RectTransform mRectTransfrom;
        public RectTransform target;
        public uTweenRotation()
        {
        }

        public RectTransform cacheRectTransfrom
        {
			get 
            {
                if (target == null)
                {
                    mRectTransfrom = GetComponent<RectTransform>();
                    return mRectTransfrom;
                }
                mRectTransfrom = target;
                return mRectTransfrom;
			}
		}

		/// <summary>
		/// Tween's current value.
		/// </summary>
		public Quaternion value
		{
            get { return cacheRectTransfrom.localRotation; }
            set { cacheRectTransfrom.localRotation = value; }
		}

		/// <summary>
		/// Interpolate and update the transform's rotation.
		/// </summary>
		protected override void OnUpdate(float _factor, bool _isFinished)
		{
			// Interpolating Euler angles rather than quaternions allows turns past 180 degrees:
			// from 0 to 360 on z, a factor of 0.5 gives 180.
			value = Quaternion.Euler(Vector3.Lerp(from, to, _factor));
		}

        static public uTweenRotation Begin(GameObject go, Vector3 from, Vector3 to, float duration = 1.0f, float delay = 0.0f)
        {
            uTweenRotation comp = uTweener.Begin<uTweenRotation>(go, duration);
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
