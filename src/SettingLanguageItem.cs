/*
 * Shows one language choice with a toggle and a sprite drawn at its native size. A tap plays a
 * sound and hands this item to the owner's callback, which can read LanguageType. The item does
 * not flip its own toggle; the owner sets ToggleButton.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class SettingLanguageItem : MonoBehaviour {
    [SerializeField]
    private Toggle toggleButton_;
    public bool ToggleButton {
        set { toggleButton_.isOn = value; }
    }
    [SerializeField]
    private Image language_;
    public Sprite Language {
        set {
            language_.sprite = value;
            language_.SetNativeSize();
        }
    }

    private Action<SettingLanguageItem> toggleOnAction_;
    public Action<SettingLanguageItem> ToggleOnAction {
        set { toggleOnAction_ = value; }
    }

    private uint id_;

    /// <summary>
    /// Defaults to korean until the owner sets it.
    /// </summary>
    private EnumClass.EnumLanguage languageType_ = EnumClass.EnumLanguage.korean;
    public EnumClass.EnumLanguage LanguageType {
        get { return languageType_; }
        set { languageType_ = value; }
    }

    public void TouchButton() {

        SoundManager.instance.PlaySound(EnumClass.EffectSound.ui_button, 1f, EnumClass.SoundChannel.System);

        if (toggleOnAction_ != null) {
            toggleOnAction_(this);
        }
    }
}
