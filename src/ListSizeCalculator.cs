/*
 * Resizes its RectTransform every frame to the minimum size reported by the LayoutGroup on the
 * same object: height for vertical and grid, width for horizontal. A LayoutGroup must be present
 * when Awake runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class ListSizeCalculator : MonoBehaviour {

    private RectTransform transform_;
    private LayoutGroup layoutGroup_;

    [SerializeField]
    private LayoutType layoutType_;
    public enum LayoutType {
        vertical,
        horizontal,
        grid
    }

    /// <summary>
    /// This is the last applied size. sizeDelta is written only when the layout's minimum differs
    /// from it. Because it starts at 0, a layout whose minimum stays 0 never triggers a write.
    /// </summary>
    private float minSize_;
    public float MinSize { get { return minSize_; } }

    void Awake () {
        transform_ = (RectTransform)transform;

        layoutGroup_ = GetComponent<LayoutGroup>();
    }
	
	void Update () {
        SizeCalculation();
	}

    void SizeCalculation() {
        if (layoutType_ == LayoutType.vertical) {
            if (minSize_ != layoutGroup_.minHeight) {
                minSize_ = layoutGroup_.minHeight;
                transform_.sizeDelta = new Vector2(transform_.sizeDelta.x, minSize_);
            }
        }
        else if (layoutType_ == LayoutType.horizontal) {
            if (minSize_ != layoutGroup_.minWidth) {
                minSize_ = layoutGroup_.minWidth;
                transform_.sizeDelta = new Vector2(minSize_, transform_.sizeDelta.y);
            }
        }
        else {
            // Grid layouts grow vertically, the same way as the vertical case.
            if (minSize_ != layoutGroup_.minHeight) {
                minSize_ = layoutGroup_.minHeight;
                transform_.sizeDelta = new Vector2(transform_.sizeDelta.x, minSize_);
            }
        }
    }
}
