/*
 * Once at start, writes the serialized amount into the Image material's _GrayscaleAmount property.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGrayScale : MonoBehaviour
{
    // 그레이스케일 필터 양
    [SerializeField]
    private float grayscaleAmount_;

	private void Start()
	{
        Image img = GetComponent<Image>();
        img.material.SetFloat("_GrayscaleAmount", grayscaleAmount_);
	}
}
