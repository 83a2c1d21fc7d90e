/*
 * Turns the referenced transform about its Y axis in proportion to horizontal pointer drags on
 * this object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class RotateYAxis : MonoBehaviour, IDragHandler 
{
    [SerializeField]
    Transform monTransform_;
    void Update () 
    {

	}
    #region IDragHandler implementation
    public void OnDrag(PointerEventData data)
    {
        // A 10-pixel drag to the right turns it by -7 degrees.
        monTransform_.rotation *= Quaternion.Euler(new Vector3(0, -data.delta.x * 0.7f, 0));
    }
    #endregion
}
