using UnityEngine;

/// <summary>
/// Colour control of a character model: on first use every renderer below this object gets its own
/// copy of its material, so fading one model (the drag ghost) leaves the others alone.
/// </summary>
public class CharacterMaterial : MonoBehaviour
{
    private Renderer[] renderers;
    private float alpha = 1f;

    public float cAlpha
    {
        get { return alpha; }
    }

    private void CollectRenderers()
    {
        if (renderers != null)
            return;

        renderers = GetComponentsInChildren<Renderer>(true);
        foreach (Renderer r in renderers)
        {
            if (r.sharedMaterial != null)
                r.sharedMaterial = new Material(r.sharedMaterial);
        }
    }

    /// <summary>
    /// 1 is opaque, 0 invisible; the colour itself stays white.
    /// </summary>
    public void SetAlpha(float value)
    {
        CollectRenderers();

        alpha = value;
        Color color = new Color(1f, 1f, 1f, alpha);
        foreach (Renderer r in renderers)
        {
            if (r == null || r.sharedMaterial == null)
                continue;

            r.sharedMaterial.SetColor("_Color", color);
        }
    }
}
