/*
 * Shows the heart count and the time until the next heart, and leads to heart requests or the item
 * store. UpdateDisplay runs on enable and on each UIManager broadcast: it disables and grays the
 * charging button at the heart maximum and writes the count. Update rewrites the timer label every
 * frame. On Start, if this is the game scene, the general tutorial is showing and the TrialHeart
 * tutorial has not been played, it hides the tutorial. Half a second later it moves this popup's
 * parent under the tutorial and points the TrialHeart step at the charging button.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PopupHeartCharging : PopupNormal
{
    [SerializeField]
    protected TextMeshProUGUI heartCount_;

    [SerializeField]
    protected TextMeshProUGUI heartTimerText_;

    [SerializeField]
    protected Button heartChargingButton_;

    [SerializeField]
    protected Image heartChargingButtonImage_;

    public override bool Init(Metadata metadata)
    {
        if (base.Init(metadata) == false)
        {
            return false;
        }

        return true;
    }
    private void OnEnable()
    {
        UpdateDisplay();
    }

    // Use this for initialization
    void Start()
    {
        UIManager.instance.AddUpdateDisplay(UpdateDisplay);

        // Repeats UpdateDisplay's button state here because the tutorial check only applies when
        // hearts are not at the maximum.
        if (GameManager.instance.IsHeartCountMax)
        {
            heartChargingButton_.interactable = false;
            heartChargingButtonImage_.material.SetFloat("_GrayscaleAmount", 1f);
        }
        else
        {
            heartChargingButton_.interactable = true;
            heartChargingButtonImage_.material.SetFloat("_GrayscaleAmount", 0f);

            if (GameManager.instance.CurrentScene == GameManager.instance.SCENE_NAME_GAME_SCENE
                    && GameTutorial.SP.IsTutorialShown() == true
                    && TutorialManager.IsTutorialPlayed(TutorialManager.TutorialKind.TrialHeart) == false
                    )
            {
                GameTutorial.SP.HideTutorial();
                // Invoke looks the method up by name, so renaming ShowTrialTutorial stops the
                // tutorial from appearing without any compile error.
                Invoke("ShowTrialTutorial", 0.5f);
            }
        }
    }

    private void ShowTrialTutorial()
    {
        // The popup's parent moves under the tutorial as its first child, so it is drawn behind
        // the tutorial's other children.
        transform.parent.SetParent(GameTutorial.SP.transform);
        transform.parent.SetSiblingIndex(0);

        // Needs a child named "TutPos" under the charging button; if there is none, Find returns
        // null and reading its position throws.
        TutorialManager.ShowTutorial(TutorialManager.TutorialKind.TrialHeart, 1, heartChargingButton_.transform.Find("TutPos").position, heartChargingButton_.transform);
    }

    void OnDestroy()
    {
        if (UIManager.instance != null)
        {
            UIManager.instance.RemoveUpdateDisplay(UpdateDisplay);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Runs every frame, so the countdown updates without waiting for UpdateDisplay.
        if (GameManager.instance.IsHeartCountMax)
        {
            heartTimerText_.text = DataManager.instance.GetVaule("Progress_Message_010");
        }
        else
        {
            // Minutes and seconds are padded to two digits, e.g. 4 and 7 give the label followed
            // by "04:07".
            heartTimerText_.text = string.Format("{0}{1:D2}:{2:D2}", DataManager.instance.GetVaule("heartleft_label2"), GameManager.instance.heartRemainingTime_.Minute, GameManager.instance.heartRemainingTime_.Second);
        }
    }

    public override void UpdateDisplay()
    {
        if (GameManager.instance.IsHeartCountMax)
        {
            heartChargingButton_.interactable = false;
            heartChargingButtonImage_.material.SetFloat("_GrayscaleAmount", 1f);
        }
        else
        {
            heartChargingButton_.interactable = true;
            heartChargingButtonImage_.material.SetFloat("_GrayscaleAmount", 0f);
        }

        // A whole count prints plainly, e.g. 3 gives "3". A fractional count uses one decimal
        // place, e.g. 2.5 gives "2.5".
        if ((GameManager.instance.HeartCount - (int)GameManager.instance.HeartCount) == 0)
        {
            heartCount_.text = string.Format("{0}", GameManager.instance.HeartCount);
        }
        else
        {
            heartCount_.text = string.Format("{0:N1}", GameManager.instance.HeartCount);
        }
    }

    public void ShowHeartRequirePopup()
    {
        // Without a server connection or a network, it shows the offline message instead of the
        // request popup.
        if (ServerManager.instance.Initialized() == false || Application.internetReachability == NetworkReachability.NotReachable)
        {
            PopupManager.instance.OpenMessage(DataManager.instance.GetVaule("alert_offline"), PopupManager.instance.CloseLastPopup);
        }
        else
        {
            // The click sound plays only when the request popup opens.
            SoundManager.instance.PlaySound(EnumClass.EffectSound.ui_button);
            PopupManager.instance.OpenHeartsRequest();
        }
    }

    public void ShowStorePopup()
    {
        if (ServerManager.instance.Initialized() == false || Application.internetReachability == NetworkReachability.NotReachable)
        {
            PopupManager.instance.OpenMessage(DataManager.instance.GetVaule("alert_offline"), PopupManager.instance.CloseLastPopup);
        }
        else
        {
            SoundManager.instance.PlaySound(EnumClass.EffectSound.ui_button);
            PopupManager.instance.OpenStore(PopupStore.EnumInitTabButton.item);
        }
    }
}
