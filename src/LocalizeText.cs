using UnityEngine;
using TMPro;

/// <summary>
/// On a TextMeshPro label: its outline material and outline colour.
/// </summary>
public class LocalizeText : MonoBehaviour
{
    [SerializeField]
    private Material outlineMaterial_;
    [SerializeField]
    private Color outlineColor_ = Color.black;

    /// <summary>
    /// Puts the label's outline material back, with its outline colour.
    /// </summary>
    public void ReserOutlineMaterial()
    {
        TextMeshProUGUI text = GetComponent<TextMeshProUGUI>();
        text.material = new Material(outlineMaterial_);
        text.material.SetColor("_OutlineColor", outlineColor_);
    }

    public void SetOutlineColor(Color color)
    {
        outlineColor_ = color;
        GetComponent<TextMeshProUGUI>().material.SetColor("_OutlineColor", color);
    }
}
