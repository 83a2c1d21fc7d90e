using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The face of a character model. The face texture is an atlas; each expression is one offset of
/// the face material's texture, listed in FaceType order.
/// </summary>
public class FaceSlot : MonoBehaviour
{
    public enum FaceType
    {
        Normal,
        Attack,
        Damage,
        Dead,
        Clear
    }

    public Renderer faceRenderer;
    public List<Vector2> faceOffsetList;

    private FaceType currentFace = FaceType.Normal;

    public FaceType cCurrentFace
    {
        get { return currentFace; }
    }

    /// <summary>
    /// A face with no offset in the list is still recorded, so the choice is kept even on a model
    /// without an atlas.
    /// </summary>
    public void SetFace(FaceType type)
    {
        currentFace = type;

        if (faceRenderer == null || faceOffsetList == null || (int)type >= faceOffsetList.Count)
            return;

        faceRenderer.sharedMaterial.mainTextureOffset = faceOffsetList[(int)type];
    }
}
