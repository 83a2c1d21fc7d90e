using System;
using UnityEngine;
using UnityEngine.Events;
using TMPro;

/// <summary>
/// Base of every popup. Metadata keys read here: "title", "message", "oneButtonText",
/// "leftButtonText", "rightButtonText", and one action per button: "exitButtonAction",
/// "leftButtonAction", "rightButtonAction", "oneButtonAction". The popup shows the buttons whose
/// action key is present; a button whose action is null closes the popup.
/// </summary>
public class PopupNormal : MonoBehaviour
{
    [SerializeField]
    protected TextMeshProUGUI title_;
    [SerializeField]
    protected TextMeshProUGUI message_;
    [SerializeField]
    protected TextMeshProUGUI oneButtonText_;
    [SerializeField]
    protected TextMeshProUGUI leftButtonText_;
    [SerializeField]
    protected TextMeshProUGUI rightButtonText_;

    [SerializeField]
    protected GameObject exitButton_;
    [SerializeField]
    protected GameObject leftButton_;
    [SerializeField]
    protected GameObject rightButton_;
    [SerializeField]
    protected GameObject oneButton_;

    protected Action exitButtonAction_;
    Action leftButtonAction_;
    Action rightButtonAction_;
    Action oneButtonAction_;

    public virtual bool Init(Metadata metadata)
    {
        if (metadata == null)
            return false;

        SetText(title_, metadata["title"]);
        SetText(message_, metadata["message"]);
        SetText(oneButtonText_, metadata["oneButtonText"]);
        SetText(leftButtonText_, metadata["leftButtonText"]);
        SetText(rightButtonText_, metadata["rightButtonText"]);

        exitButtonAction_ = metadata["exitButtonAction"] as Action;
        leftButtonAction_ = metadata["leftButtonAction"] as Action;
        rightButtonAction_ = metadata["rightButtonAction"] as Action;
        oneButtonAction_ = metadata["oneButtonAction"] as Action;

        exitButton_.SetActive(metadata.ContainsKey("exitButtonAction"));
        leftButton_.SetActive(metadata.ContainsKey("leftButtonAction"));
        rightButton_.SetActive(metadata.ContainsKey("rightButtonAction"));
        oneButton_.SetActive(metadata.ContainsKey("oneButtonAction"));

        return true;
    }

    static void SetText(TextMeshProUGUI label, object text)
    {
        if (label != null && text != null)
            label.text = text.ToString();
    }

    public virtual void UpdateDisplay()
    {
    }

    /// <summary>
    /// Leaving by the exit button; a popup that must do something first overrides this and then
    /// calls the base, which closes.
    /// </summary>
    public virtual void PopupExit(UnityAction closePopup)
    {
        closePopup();
    }

    void Close()
    {
        Singleton<PopupManager>.instance.ClosePopup(this);
    }

    static void Press(Action action, Action close)
    {
        if (action != null)
            action();
        else
            close();
    }

    public void TouchExitButton()
    {
        PopupExit(() => Press(exitButtonAction_, Close));
    }

    public void TouchLeftButton()
    {
        Press(leftButtonAction_, Close);
    }

    public void TouchRightButton()
    {
        Press(rightButtonAction_, Close);
    }

    public void TouchOneButton()
    {
        Press(oneButtonAction_, Close);
    }

    /// <summary>
    /// The back key's way in: presses the button when the popup has it and tells whether it did.
    /// </summary>
    public bool ExitButton()
    {
        if (!exitButton_.activeSelf)
            return false;
        TouchExitButton();
        return true;
    }

    public bool LeftButton()
    {
        if (!leftButton_.activeSelf)
            return false;
        TouchLeftButton();
        return true;
    }

    public bool OneButton()
    {
        if (!oneButton_.activeSelf)
            return false;
        TouchOneButton();
        return true;
    }
}
