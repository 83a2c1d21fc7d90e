/*
 * Drives one row of a single-step progress achievement. The caller sets the type, texts and
 * reward, then sets IsCompletePossible to show the claim button or IsComplete to swap the reward
 * and button for the completed label. A tap plays a sound and stops with an offline popup when the
 * server is not initialized or there is no network. Otherwise it claims this type's achievement id
 * at step 0.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using TMPro;

public class AchievementProgressItem : MonoBehaviour
{	//achievement type
	private string achievementType_;
	public string AchievementType {
		get { return achievementType_; }
		set { achievementType_ = value; }
	}

    [SerializeField]
    private TextMeshProUGUI title_;
    public string Title {
        set {
            title_.text = value;
        }
    }

    [SerializeField]
    private TextMeshProUGUI message_;
    public string Message {
        set {
            message_.text = value;
        }
    }

    [SerializeField]
    private TextMeshProUGUI rewardText_;
    [SerializeField]
    private TextMeshProUGUI rewardCount_;
    /// <summary>
    /// Setting a reward count also shows the reward panel and fills its label from the localized
    /// table.
    /// </summary>
    public string RewardCount {
        set {
            reward_.SetActive(true);

            rewardText_.text = DataManager.instance.GetVaule("achivement_label1");
            rewardCount_.text = value.ToString();
        }
    }

    [SerializeField]
    private TextMeshProUGUI buttonText_;
    [SerializeField]
    private TextMeshProUGUI completeText_;

    /// <summary>
    /// Only true acts: it labels and shows the claim button. Setting false does not hide a button
    /// that is already shown.
    /// </summary>
    public bool IsCompletePossible {
        set {
            if (value) {
                buttonText_.text = DataManager.instance.GetVaule("achivement_btn");
                receive_.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Only true acts. It hides the reward and claim panels and shows the localized completed
    /// label, with no stars or step involved.
    /// </summary>
    public bool IsComplete {
        set {
            if(value) {
                reward_.gameObject.SetActive(false);
                receive_.gameObject.SetActive(false);
                complete_.gameObject.SetActive(true);
                completeText_.text = DataManager.instance.GetVaule("achivement_label2");
            }
        }
    }

    [SerializeField]
    private GameObject reward_;
    [SerializeField]
    private GameObject receive_;
    [SerializeField]
    private GameObject complete_;

	public void TouchRewardButton() {
        SoundManager.instance.PlaySound(EnumClass.EffectSound.ui_button, 1f, EnumClass.SoundChannel.System);

		if (!ServerManager.instance.Initialized() || Application.internetReachability == NetworkReachability.NotReachable) {        //Server 연동 실패
            PopupManager.instance.OpenMessage(DataManager.instance.GetVaule("alert_offline"), () => {
                PopupManager.instance.CloseLastPopup();
            });
            return;
        }

		// Throws on a null or unknown type string.
		EnumClass.AchievementType achievement = (EnumClass.AchievementType)Enum.Parse(typeof(EnumClass.AchievementType), this.AchievementType);
		// Every listed case only breaks, and other types skip the switch, so the claim below is
		// the same for each type.
		switch (achievement) {
			case EnumClass.AchievementType.achievement_dialog:      //대사집
				break;
			case EnumClass.AchievementType.achievement_cg:          //CG수집
				break;
			case EnumClass.AchievementType.achievement_campaign:    //완전정복
				break;
		}

		// A progress achievement has a single step.
		ServerManager.instance.ClaimAchieve(AchievementData.GetAchieveId(achievement, 0));
	}

}
