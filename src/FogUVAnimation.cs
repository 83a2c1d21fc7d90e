/*
 * Scrolls a fog texture by a fixed UV step on every physics tick. It uses a RawImage if one is
 * attached, and otherwise the MeshRenderer's shared material.
 */
using UnityEngine;
using UnityEngine.UI;

// 各ステージ背景の霧を流す
public class FogUVAnimation : MonoBehaviour
{
	[SerializeField]
	private Vector2 uvSpeed_;

	UnityEngine.UI.RawImage image_;
	UnityEngine.Material material_;

	//---------------------------------------------
	// Use this for initialization
	//---------------------------------------------
	void Start ()
	{
		image_ = GetComponent<UnityEngine.UI.RawImage> (); // UIの場合
		if (image_ == null)
		{
			// Editing the shared material scrolls every renderer that uses this material.
			material_ = GetComponent<MeshRenderer> ().sharedMaterial;
		}
	}
	
	//---------------------------------------------
	// Update is called once per frame
	//---------------------------------------------
	void Update ()
	{
	}

	void FixedUpdate()
	{
		if (image_ != null)
		{	// UIの場合
			Rect uvRect = image_.uvRect;
			// Width and height are forced to 1 on each tick, so the whole texture shows once, only
			// offset.
			image_.uvRect = new Rect(uvRect.x + uvSpeed_.x, uvRect.y + uvSpeed_.y, 1f, 1f);
		}
		else
		{	// Quadの場合
			Vector2 offset = material_.mainTextureOffset;
			material_.mainTextureOffset = new Vector2(offset.x + uvSpeed_.x, offset.y + uvSpeed_.y);
		}
	}
}
