/*
 * Drives one hero or monster cell in a character list. The owner sets its type, index, icon and
 * whether the character has appeared, and registers a select callback. A tap plays a sound and
 * reports the cell with false. SetSelected swaps the background sprite and button state. For a
 * character still marked new, it also clears that flag in GameManager and refreshes the new-icon
 * badge.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class CharacterInfoItem : MonoBehaviour {

    public enum EnumCharacterType {
        hero,
        monster
    }

    private EnumCharacterType characterType_;

    public EnumCharacterType CharacterType { set { characterType_ = value; } }

	public Sprite IconSprite { set { icon_.sprite = value; } }

    private bool isAppearance_;
    /// <summary>
    /// An unseen character has its icon tinted black. Setting true later does not restore the
    /// colour.
    /// </summary>
    public bool IsAppearance {
        get { return isAppearance_; }
        set {
            isAppearance_ = value;

            if (!isAppearance_) {
                icon_.color = Color.black;
            }
        }
    }

    private bool isSelected_;
    private int index_;
    public int Index { set { index_ = value; } }

	private Action<CharacterInfoItem, bool> selectAction_;
    public Action<CharacterInfoItem, bool> SelectAction { set { selectAction_ = value; } }

    /// <summary>
    /// A selected cell disables its button so the same cell cannot be tapped again. With
    /// isFirstSelected, the badge refresh waits half a second through Invoke, which finds
    /// UpdateNewIcon by its name, so renaming that method breaks the delayed call.
    /// </summary>
    public void SetSelected(bool isSelected, bool isFirstSelected = false) {
		isSelected_ = isSelected;

        if (isSelected_) {
            bg_.sprite = select_;
            button_.interactable = false;


            if(characterType_ == EnumCharacterType.monster) {
                if(GameManager.instance.IsNewMonster(monsterIndex: index_)) {
                    // The flag is cleared before the refresh so UpdateNewIcon reads the cleared
                    // state.
                    GameManager.instance.SetNewMonster(index_, GameManager.EnumNewIcon.newIconOff);

                    if (isFirstSelected) {
                        Invoke("UpdateNewIcon", 0.5f);
                    } else {
                        UpdateNewIcon();
                    }
                }
            }
            else {
                if (GameManager.instance.IsNewHero(heroIndex: index_, heroNewIconType: GameManager.EnumHeroNewIconType.hero)) {
                    GameManager.instance.SetNewHero(heroIndex: index_, heroNewIconType: GameManager.EnumHeroNewIconType.hero, newIcon: GameManager.EnumNewIcon.newIconOff);

                    if (isFirstSelected) {
                        Invoke("UpdateNewIcon", 0.5f);
                    } else {
                        UpdateNewIcon();
                    }
                }
            }
			
		}
		else {
			// An unselected cell uses a per-type background once the character has appeared, and
			// the gray sprite otherwise.
			if (isAppearance_) {
                if (characterType_ == EnumCharacterType.monster) {
                    bg_.sprite = normal01_;
                }
                else {
                    bg_.sprite = normal02_;
                }
            }
			else {
				bg_.sprite = gray_;
			}
			
			button_.interactable = true;
		}
	}

    [SerializeField]
    private Image bg_;

    [SerializeField]
    private Button button_;

    [SerializeField]
    private Image icon_;

    [SerializeField]
    private Sprite normal01_;

    [SerializeField]
    private Sprite normal02_;

    [SerializeField]
    private Sprite select_;

    [SerializeField]
    private Sprite gray_;


    [SerializeField]
    private Image heroListNewIcon_;
    /// <summary>
    /// A hero shows the badge while any of its hero, skill, weapon or armor flags is set. Clearing
    /// only the hero flag in SetSelected can therefore leave the badge lit. A monster has a single
    /// flag.
    /// </summary>
    public void UpdateNewIcon() {
        if(characterType_ == EnumCharacterType.hero) {
            heroListNewIcon_.enabled = GameManager.instance.IsNewHero(index_, GameManager.EnumHeroNewIconType.hero)
                || GameManager.instance.IsNewHero(index_, GameManager.EnumHeroNewIconType.skill)
                || GameManager.instance.IsNewHero(index_, GameManager.EnumHeroNewIconType.weapon)
                || GameManager.instance.IsNewHero(index_, GameManager.EnumHeroNewIconType.armor);
        }
        else {
            heroListNewIcon_.enabled = GameManager.instance.IsNewMonster(index_);
        }
    }



    /// <summary>
    /// This only notifies the owner. The cell's own look changes only through SetSelected.
    /// </summary>
    public void TouchButton() {
		SoundManager.instance.PlaySound(EnumClass.EffectSound.ui_button, 1f, EnumClass.SoundChannel.System);

		if (selectAction_ != null) {
			selectAction_(this, false);
		}
	}
}
