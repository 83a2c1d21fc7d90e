/*
 * Keeps one button of a tab row selected. The selected button is made non-interactable, and for
 * text tabs its label gets the dark select color and a white outline through LocalizeText. The
 * previously selected label gets back the light color and a transparent outline. Start collects
 * the labels for text tabs and selects index 0. SelectTabButtonForPCInfo marks the selection
 * through the button Image color instead.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TabButtonController : MonoBehaviour 
{
    public enum TabButtonType
    {
        text = 0,
        image,
    }
    [SerializeField]
    private List<Button> tabButtonList_;
    [SerializeField]
    private int selectedIndex_;

    [SerializeField]
    private TabButtonType tabButtonType_;
    /// <summary>
    /// Built in Start only for text tabs, with one entry per button at the same index. Text-mode
    /// selection reads it, so SelectTabButton must not run in text mode before Start.
    /// </summary>
    private List<TextMeshProUGUI> textList_;

    private readonly Color normalTextColor = new Color(213 / 255.0f, 219 / 255.0f, 222 / 255.0f);
    private readonly Color selectTextColor = new Color(31 / 255.0f, 75 / 255.0f, 95 / 255.0f);
    private readonly Color normarOutlineColor = new Color(0, 0, 0, 0);
    private readonly Color selectOutlineColor = new Color(1, 1, 1, 1);

    private void Start()
    {
        if (tabButtonType_ == TabButtonType.text)
        {
            SetComponentsTabButtonTextList();
        }

        Initialize();
    }

    private void SetComponentsTabButtonTextList()
    {
        textList_ = new List<TextMeshProUGUI>();

        for (int i = 0; i < tabButtonList_.Count; i++)
        {
            textList_.Add(tabButtonList_[i].transform.GetComponentInChildren<TextMeshProUGUI>());
            tabButtonList_[i].interactable = true;
            textList_[i].color = normalTextColor;
            ChangeOutlineColor(textList_[i], normarOutlineColor);
        }
    }

    public void Initialize()
    {
        selectedIndex_ = 0;
        SelectTabButton(selectedIndex_);
    }

    /// <summary>
    /// Selecting the current index again only reapplies its selected look.
    /// </summary>
    public void SelectTabButton(int index)
    {
        tabButtonList_[index].interactable = false;
        if (this.tabButtonType_ == TabButtonType.text)
        {
            textList_[index].color = selectTextColor;
            ChangeOutlineColor(textList_[index], selectOutlineColor);
        }

        if (index != selectedIndex_)
        {
            tabButtonList_[selectedIndex_].interactable = true;
            if (this.tabButtonType_ == TabButtonType.text)
            {
                textList_[selectedIndex_].color = normalTextColor;
                ChangeOutlineColor(textList_[selectedIndex_], normarOutlineColor);
            }
            selectedIndex_ = index;
        }
    }

    private void ChangeOutlineColor(TextMeshProUGUI tmpText, Color color)
    {
        if (tmpText != null)
        {
            LocalizeText lcTxt = tmpText.gameObject.GetComponent<LocalizeText>();
            if (lcTxt != null)
            {
                lcTxt.SetOutlineColor(color);
            }
        }
    }

    public void SelectTabButtonForPCInfo(int index)
    {
        tabButtonList_[index].interactable = false;
        // Vector4.one converts to opaque white and Vector4.zero to fully transparent; label colors
        // are left unchanged.
        tabButtonList_[index].GetComponent<Image>().color = Vector4.one;

        if (index != selectedIndex_)
        {
            tabButtonList_[selectedIndex_].interactable = true;
            tabButtonList_[selectedIndex_].GetComponent<Image>().color = Vector4.zero;
            selectedIndex_ = index;
        }
    }

    public void SetTabButtonInteractable(int index, bool interactable)
    {
        tabButtonList_[index].interactable = interactable;
    }
}
