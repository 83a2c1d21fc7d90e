/*
 * Turns the assigned character about its vertical axis while a pointer drags over this object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

// キャラクター回転
public class CharacterRotate : MonoBehaviour, IDragHandler
{
	public Transform characterTransform_;

	//---------------------------------------------------
	// スワイプ中
	//---------------------------------------------------
	public void OnDrag(PointerEventData data)
	{
		// Each pixel of horizontal drag adds 0.7 degrees of local yaw, reversed in sign: a
		// 10-pixel drag to the right gives -7 degrees.
		characterTransform_.rotation *= Quaternion.Euler(new Vector3 (0, -data.delta.x * 0.7f, 0));
	}

}
