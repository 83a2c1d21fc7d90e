/*
 * At start, gives this Canvas the camera that was spawned at runtime, found by its object name.
 */
using UnityEngine;

// ゲーム内で作成したカメラを受け渡し
public class FindUICamera : MonoBehaviour
{
	void Start ()
	{
		// 動的に生成したカメラを取得
		var camera = GameObject.Find ("DDDUI(Clone)").GetComponent<Camera>();
		// 取得したカメラを該当オブジェクトにセット
		GetComponent<Canvas> ().worldCamera = camera;
	}
}
