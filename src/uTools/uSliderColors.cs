/*
 * Maps a Slider's value onto a gradient through the colors array and applies the result to the
 * target Image, once in Start and again on each value change.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace uTools
{
    /// <summary>
    /// Slider颜色(nsgui)
    /// </summary>
    [AddComponentMenu("uTools/Tween/Slider Colors(uTools)")]
    public class uSliderColors : MonoBehaviour
    {
        public Image target;
        Slider mSlider;
        public Color[] colors = new Color[]{
            Color.red,Color.yellow,Color.green,                      
        };

        void Start()
        {
            mSlider = GetComponent<Slider>();
            if (mSlider == null)
            {
                Debug.LogError(" 'uSliderColors' can't find 'Slider'.");
                return;
            }
            // Falls back to the first Image found on the slider or its children.
            if (target == null) target = mSlider.GetComponentInChildren<Image>();
            UnityAction<float> action = new UnityAction<float>(OnValueChanged);
            mSlider.onValueChanged.AddListener(action);
            OnValueChanged(mSlider.value);
        }
        public void OnValueChanged(float value)
        {
            // With three colours and value 0.75, step is 1.5 and find is 1, giving yellow blended
            // halfway to green.
            float step = value * (colors.Length - 1);
            int find = Mathf.FloorToInt(step);
            // Used when find is past the end of the array, as for values above 1.
            Color color = colors[0];
            if (find + 1 < colors.Length )
            {
                color = Color.Lerp(colors[find], colors[find + 1], step - find);
            }
            else if (find < colors.Length)
            {
                // Reached at the top end: value 1 with three colours gives find 2 and returns the
                // last colour.
                color = colors[find];
            }
            target.color = color;
        }
    }
}
