/*
 * Drives one row of a multi-step challenge achievement list. The caller sets the type string,
 * texts and reward, then either the progress counts or IsComplete, and the row switches between
 * its reward, progress, claim and completed panels. Stars are lit up to the current step, and
 * completion lights three. A tap on the claim button plays a sound and stops with an offline popup
 * when the server is not initialized or the device has no network. Otherwise it asks the server to
 * claim the achievement id for this type at the current step.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using TMPro;

public class AchievementChallengeItem : MonoBehaviour
{	//achievement type
	/// <summary>
	/// Holds the name of an EnumClass.AchievementType member. TouchRewardButton parses it with
	/// Enum.Parse, so it must match a member name exactly.
	/// </summary>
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
    /// Setting any reward count also shows the reward panel and fills its label from the localized
    /// table. The given string is shown as it is.
    /// </summary>
    public string RewardCount {
        set {
            reward_.SetActive(true);

            rewardText_.text = DataManager.instance.GetVaule("achivement_label1");
            rewardCount_.text = value.ToString();
        }
    }

    [SerializeField]
    private TextMeshProUGUI progressText_;
    [SerializeField]
    private TextMeshProUGUI buttonText_;
    [SerializeField]
    private TextMeshProUGUI completeText_;

    [SerializeField]
    private Image[] star;
    [SerializeField]
    private Image progressBar;


    
    /// <summary>
    /// Only true has an effect, and false leaves the panels as they are. True hides the reward,
    /// progress and claim panels and sets CurrentStep to 3, which enables star[0] through star[2].
    /// </summary>
    public bool IsComplete {
        set {
            if(value) {
                reward_.gameObject.SetActive(false);
                progress_.gameObject.SetActive(false);
                receive_.gameObject.SetActive(false);

                complete_.gameObject.SetActive(true);
                completeText_.text = DataManager.instance.GetVaule("achivement_label2");

                CurrentStep = 3;
            }
        }
    }

    [SerializeField]
    private GameObject reward_;
    [SerializeField]
    private GameObject progress_;
    [SerializeField]
    private GameObject receive_;
    [SerializeField]
    private GameObject complete_;

    [SerializeField]
    private Image challengeListNewIcon_;

	private int currentStep_;
	/// <summary>
	/// Stars are only ever enabled here, never disabled, so setting a lower step later leaves
	/// earlier stars lit. A step of zero or less touches no star; a step of 2 enables star[0] and
	/// star[1]. The value is also the step that TouchRewardButton claims.
	/// </summary>
	public int CurrentStep {
        set {
            currentStep_ = value;

            if(currentStep_ > 0) {
                for (int i = 0; i < currentStep_; i++) {
                    star[i].enabled = true;
                }
            }
        }
    }

	/// <summary>
	/// Equal counts mean the step can be claimed, so the progress panel is swapped for the labelled
	/// claim button. Otherwise the bar fills to the ratio: 3 of 4 gives fillAmount 0.75 and the
	/// text "3 / 4".
	/// </summary>
	public void SetProgressCount(int currentCount, int completeCount) {
        if(currentCount == completeCount) {
            progress_.SetActive(false);
            receive_.SetActive(true);

            buttonText_.text = DataManager.instance.GetVaule("achivement_btn");
        }
        else {
            receive_.SetActive(false);
            progress_.SetActive(true);

            progressBar.fillAmount = (float)currentCount / (float)completeCount;
            progressText_.text = currentCount + " / " + completeCount; ;
        }
	}

	public void TouchRewardButton() {
		
        SoundManager.instance.PlaySound(EnumClass.EffectSound.ui_button, 1f, EnumClass.SoundChannel.System);

		if (!ServerManager.instance.Initialized() || Application.internetReachability == NetworkReachability.NotReachable) {        //Server 연동 실패
            PopupManager.instance.OpenMessage(DataManager.instance.GetVaule("alert_offline"), () => {
                PopupManager.instance.CloseLastPopup();
            });
            return;
        }

		// Enum.Parse throws when AchievementType is null or not a member name, so the claim below
		// is not reached in that case.
		EnumClass.AchievementType achievement = (EnumClass.AchievementType)Enum.Parse(typeof(EnumClass.AchievementType), this.AchievementType);
		// Every case only breaks, so the claim below runs the same way for each type.
		switch (achievement) {
			case EnumClass.AchievementType.achievement_challenge_capital:       //수도정복

				break;

			case EnumClass.AchievementType.achievement_challenge_castle_gold:   //황금성

				break;

			case EnumClass.AchievementType.achievement_challenge_uniform:       //복장 통일

				break;

			case EnumClass.AchievementType.achievement_challenge_animal_war:    //동물의 전쟁

				break;

			case EnumClass.AchievementType.achievement_challenge_red_sea:       //홍해를 가르다

				break;

			case EnumClass.AchievementType.achievement_challenge_sea:           //섬정복

				break;

			case EnumClass.AchievementType.max:
				break;
			default:
				break;
		}

		// Claims the step the row shows: the one after the claimed steps (its stars).
		ServerManager.instance.ClaimAchieve(AchievementData.GetAchieveId(achievement, currentStep_));
	}

}
