/*
 * Shows one reward mail with a message, a count, a heart or gem icon and a claim button. A tap
 * plays a sound, does nothing without a reward, and shows an offline popup without a connection.
 * Otherwise it either adds hearts locally and has the open mailbox delete the row, or asks the
 * server to claim the reward. The button is disabled in both cases, and only the error callback
 * enables it again.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;

public class MailRewardItem : MonoBehaviour {

    [SerializeField]
    private TextMeshProUGUI message_;
    public string Message {
        set {
            message_.text = value;
        }
    }
    [SerializeField]
    private TextMeshProUGUI gemCount_;
    public string GemCount {
        set {
            gemCount_.text = value;
        }
    }
    [SerializeField]
    private TextMeshProUGUI buttonText_;

    private Server.Reward reward;
    public Server.Reward Reward
    {
        get
        {
            return reward;
        }
        set
        {
            reward = value;
        }
    }

    [SerializeField]
    private GameObject button_;

    [SerializeField]
    private Image imgGem;
    
    [SerializeField]
    private Image imgHeart;

    void Awake () {
        buttonText_.text = DataManager.instance.GetVaule("achivement_btn");
    }

	void Start () {
        // Reward must be set before Start runs, for example right after the row is instantiated,
        // or reading reward.type throws.
        if (reward.type.Equals("heart")) {
            imgGem.gameObject.SetActive(false);
            imgHeart.gameObject.SetActive(true);
        }
        else {
            imgGem.gameObject.SetActive(true);
            imgHeart.gameObject.SetActive(false);
        }
    }

    public void TouchRewardButton() {

        SoundManager.instance.PlaySound(EnumClass.EffectSound.ui_button, 1f, EnumClass.SoundChannel.System);

        if (reward == null)
            return;

        if (!ServerManager.instance.Initialized() || Application.internetReachability == NetworkReachability.NotReachable) {        //Server 연동 실패
            PopupManager.instance.OpenMessage(DataManager.instance.GetVaule("alert_offline"), () => {
                PopupManager.instance.CloseLastPopup();
            });
            return;
        }

        if (reward.type.Equals("heart")) {
            float before = GameManager.instance.HeartCount;
            // A heart reward adds HEART_COUNT_MAX hearts, cast to int, instead of an amount taken
            // from the reward.
            GameManager.instance.AddHeart((int)GameManager.instance.HEART_COUNT_MAX);

            Debug.logger.Log("heart get from mail / before : " + before + " / now : " + GameManager.instance.HeartCount);

            // The row is deleted through the PopupMailbox found under the most recently opened
            // popup.
            PopupMailbox popupMailbox = PopupManager.instance.LastPopup.GetComponentInChildren<PopupMailbox>();
            popupMailbox.DeleteRewardMailHeart(this);
        }
        else {
            ServerManager.instance.ClaimReward(reward);
        }
        SetButtonEnable(false);
    }

    public void SetButtonEnable(bool enable) {
        button_.GetComponent<Button>().interactable = enable;
    }

    public void onRewardClaim(object data) {
        Debug.logger.Log("onRewardClaim");
    }

    public void errorRewardClaim(object data)
    {
        Debug.logger.Log("errorRewardClaim");
        SetButtonEnable(true);
    }
}
