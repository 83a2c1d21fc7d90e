/*
 * At start, sets this RectTransform's width to the canvas-space distance from the stage map's
 * start point to its end point, and leaves the height delta at zero.
 */
using UnityEngine;

// ステージマップの遊泳量を調整
public class ContentSize : MonoBehaviour {

	void Start () {
		var start = StageMap.SP.WorldToCanvas (StageMap.SP.startTransform.position);
		var end = StageMap.SP.WorldToCanvas (StageMap.SP.endTransform.position);
		GetComponent<RectTransform> ().sizeDelta = new Vector2 (end.x - start.x, 0);
	}
	
	// Update is called once per frame
	void Update () {
	}
}
