/*
 * Acts as one button row in the settings list. The owner sets its texts and item type. A tap plays
 * a sound and opens either the credits or the cut scene matching a replay entry. Other types only
 * play the click, since the switch has no default.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SettingItem : MonoBehaviour
{

    [SerializeField]
    private TextMeshProUGUI text_;
    public string Text {
        set { text_.text = value; }
    }

    [SerializeField]
    private TextMeshProUGUI buttonText_;
    public string ButtonText {
        set { buttonText_.text = value; }
    }

    private EnumClass.EnumSettingItemType settingItemType_;
    public EnumClass.EnumSettingItemType SettingItemType {
        set { settingItemType_ = value; }
    }

    public void TouchButton() {

        SoundManager.instance.PlaySound(EnumClass.EffectSound.ui_button, 1f, EnumClass.SoundChannel.System);

        switch (settingItemType_) {
            case EnumClass.EnumSettingItemType.staffRoll:
                PopupManager.instance.OpenCredit(null);
                break;

            case EnumClass.EnumSettingItemType.openingReplay:
            case EnumClass.EnumSettingItemType.chapterStartRePlay01:
            case EnumClass.EnumSettingItemType.chapterEndRePlay01:
            case EnumClass.EnumSettingItemType.chapterStartRePlay02:
            case EnumClass.EnumSettingItemType.chapterEndRePlay02:
            case EnumClass.EnumSettingItemType.chapterStartRePlay03:
            case EnumClass.EnumSettingItemType.chapterEndRePlay03:
            case EnumClass.EnumSettingItemType.chapterStartRePlay04:
            case EnumClass.EnumSettingItemType.chapterEndRePlay04:
            case EnumClass.EnumSettingItemType.chapterStartRePlay05:
            case EnumClass.EnumSettingItemType.chapterEndRePlay05:
            case EnumClass.EnumSettingItemType.chapterStartRePlay06:
            case EnumClass.EnumSettingItemType.chapterEndRePlay06:
            case EnumClass.EnumSettingItemType.chapterStartRePlay07:
            case EnumClass.EnumSettingItemType.chapterEndRePlay07:
            case EnumClass.EnumSettingItemType.chapterStartRePlay08:
            case EnumClass.EnumSettingItemType.chapterEndRePlay08:
            case EnumClass.EnumSettingItemType.chapterStartRePlay09:
            case EnumClass.EnumSettingItemType.chapterEndRePlay09:
            case EnumClass.EnumSettingItemType.chapterStartRePlay10:
            case EnumClass.EnumSettingItemType.endingReplay:
                // The cut scene is chosen by integer value: the member one below this setting's
                // value. Each replay setting must therefore stay exactly one position above its
                // cut scene, and adding or reordering members in either enum changes which scene
                // opens.
                EnumClass.EnumCutScene cutScene = (EnumClass.EnumCutScene)((int)settingItemType_ - 1);
                PopupManager.instance.OpenCutScene(cutScene, null);
                break;
        }
    }
}
