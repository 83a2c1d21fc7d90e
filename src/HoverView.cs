/*
 * Keeps one semi-transparent monster model under the pointer while a monster is dragged, chosen by
 * name from a preset list. Through its static SP instance it tells line panels whether a drag is
 * active. Hiding it during a line press makes LineTouchManager place the monster on the hovered
 * line.
 */
using UnityEngine;
using System.Collections.Generic;

public class HoverView : MonoBehaviour
{
    public static HoverView SP;

    [SerializeField]
    private Canvas canvas;
    [SerializeField]
    private List<Transform> hoverMonsterList;

    Transform hoverMosnter;

    bool isDragable;
    public bool IsDragable
    {
        get { return isDragable; }
    }

    void Awake()
    {
        SP = this;
    }

    /// <summary>
    /// An unknown name leaves nothing shown and IsDragable false.
    /// </summary>
    public void ShowHoverMonster(string monster)
    {
        hoverMosnter = hoverMonsterList.Find(hover => hover.name == monster);
        if (hoverMosnter == null)
        {
            isDragable = false;
            return;
        }

        ResetHoverMonsterPosition();
        isDragable = true;
        CharacterMaterial characterMaterial = hoverMosnter.GetComponent<CharacterMaterial>();
        if (characterMaterial != null)
            characterMaterial.SetAlpha(0.3f);
        hoverMosnter.gameObject.SetActive(true);
    }

    public void HideHoverMoster()
    {
        if (hoverMosnter == null)
        {
            isDragable = false;
            return;
        }
        hoverMosnter.position = new Vector3(-1000.0f, 0.0f, 0.0f);
        hoverMosnter.gameObject.SetActive(false);
        hoverMosnter = null;
        isDragable = false;

        // A drop over a pressed line mobilizes the monster there, or cancels the press if no
        // selectable line is under the pointer.
        if(LineTouchManager.SP.GetPointState())
        {
            LineTouchManager.SP.MobilizeForDrop();
        }
    }

    public void ResetHoverMonsterPosition()
    {
        if (hoverMosnter == null)
            return;

        Vector2 anchoredPosition;
        // Maps the mouse position to canvas space through the canvas camera, then to world space
        // with z fixed at 10.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, Input.mousePosition, canvas.worldCamera, out anchoredPosition);
        Vector3 worldPosition = canvas.transform.TransformPoint(anchoredPosition);
        worldPosition.z = 10.0f;
        hoverMosnter.position = worldPosition;
    }

}
