/*
 * Lets a UI element be dragged: each drag event starts a short tween that moves the target by the
 * pointer's movement.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace uTools
{
    /// <summary>
    /// 鼠标拖拽对象
    /// </summary>
    [AddComponentMenu("uTools/Internal/Drag Object(uTools)")]
    public class uDragObject : MonoBehaviour, IDragHandler
    {
        public RectTransform target;
        

        /// <summary>
        /// Falls back to this object's own RectTransform when no target was assigned, and stores it
        /// in target.
        /// </summary>
        private RectTransform cacheTarget
        {
            get
            {
                if (target == null)
                {
                    target = GetComponent<RectTransform>();
                }
                return target;
            }
        }

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            
        }

        public void OnDrag(PointerEventData eventData)
        {
            Vector3 startPos = cacheTarget.localPosition;
            // The pointer delta is added to localPosition with z kept, and the 0.02 second tween
            // carries out the move.
            Vector3 endPos = startPos + new Vector3(eventData.delta.x, eventData.delta.y, 0);
                            
            uTweenPosition.Begin(cacheTarget.gameObject, startPos, endPos, 0.02f, 0);
            
        }
    }
}
