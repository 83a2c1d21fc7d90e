/*
 * Shows the heart count with a charging button, an ad button and a store link. The charging button
 * is enabled unless hearts are at the maximum. The ad button is enabled only when no fever-time
 * item is active and hearts are at or below zero, or below one without a fixed-term item. Awake
 * gives each button image its own material, Start and UpdateDisplay set grayscale on them, and
 * OnDestroy destroys them. Start also registers with UIManager and runs the TrialHeart tutorial
 * check.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PopupHeartCharging2 : PopupNormal
{
    [SerializeField]
    protected TextMeshProUGUI heartCount_;

    [SerializeField]
    protected Button showAdsButton_;

    [SerializeField]
    protected Image showAdsButtonImage_;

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

    void Awake()
    {
        // Materials are copied, before OnEnable first sets their grayscale, so grayscale on one
        // button does not change the other or other images sharing the material.
        showAdsButtonImage_.material = new Material(showAdsButtonImage_.material);
        heartChargingButtonImage_.material = new Material(heartChargingButtonImage_.material);
    }

    private void OnEnable()
    {
        UpdateDisplay();
    }

    // Use this for initialization
    void Start()
    {
        UIManager.instance.AddUpdateDisplay(UpdateDisplay);

        // Same button state as UpdateDisplay, set here because the tutorial check only runs when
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
                // tutorial without any compile error.
                Invoke("ShowTrialTutorial", 0.5f);
            }
        }


        // Examples: 0 hearts gives ads; 0.5 without a fixed-term item gives ads; 0.5 with one
        // gives none; 1.0 gives none; an active fever-time item gives none whatever the count.
        bool showAds = false;

        if (GameManager.instance.IsFeverTimeItem == false)
        {
            if (GameManager.instance.HeartCount <= 0f)
            {
                showAds = true;
            }
            else if(GameManager.instance.HeartCount < 1f && GameManager.instance.IsFixedTermItem == false)
            {
                showAds = true;
            }
        }

        if (showAds)
        {
            showAdsButton_.interactable = true;
            showAdsButtonImage_.material.SetFloat("_GrayscaleAmount", 0f);
        }
        else
        {
            showAdsButton_.interactable = false;
            showAdsButtonImage_.material.SetFloat("_GrayscaleAmount", 1f);
        }
    }

    private void ShowTrialTutorial()
    {
        // The popup's parent moves under the tutorial as its first child, so it is drawn behind
        // the tutorial's other children.
        transform.parent.SetParent(GameTutorial.SP.transform);
        transform.parent.SetSiblingIndex(0);

        // Needs a child named "TutPos" under the charging button, or reading its position throws.
        TutorialManager.ShowTutorial(TutorialManager.TutorialKind.TrialHeart, 1, heartChargingButton_.transform.Find("TutPos").position, heartChargingButton_.transform);
    }

    void OnDestroy()
    {
        if (UIManager.instance != null)
        {
            UIManager.instance.RemoveUpdateDisplay(UpdateDisplay);
        }
        // These are the materials Awake created for this popup, so they are destroyed along with
        // it.
        Destroy(showAdsButtonImage_.material);
        Destroy(heartChargingButtonImage_.material);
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

        // Same ad rule as in Start, run again on every UIManager broadcast.
        bool showAds = false;

        if (GameManager.instance.IsFeverTimeItem == false)
        {
            if (GameManager.instance.HeartCount <= 0f)
            {
                showAds = true;
            }
            else if (GameManager.instance.HeartCount < 1f && GameManager.instance.IsFixedTermItem == false)
            {
                showAds = true;
            }
        }

        if (showAds)
        {
            showAdsButton_.interactable = true;
            showAdsButtonImage_.material.SetFloat("_GrayscaleAmount", 0f);
        }
        else
        {
            showAdsButton_.interactable = false;
            showAdsButtonImage_.material.SetFloat("_GrayscaleAmount", 1f);
        }

        // A whole count prints plainly, e.g. "2"; a fractional count uses one decimal place, e.g.
        // 0.5 gives "0.5".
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
        if (ServerManager.instance.Initialized() == false || Application.internetReachability == NetworkReachability.NotReachable)
        {
            // Offline or with an uninitialized server, it shows a message instead of the request
            // popup.
            PopupManager.instance.OpenMessage(DataManager.instance.GetVaule("alert_offline"), PopupManager.instance.CloseLastPopup);
        }
        else
        {
            SoundManager.instance.PlaySound(EnumClass.EffectSound.ui_button);
            PopupManager.instance.OpenHeartsRequest();
        }
    }
    
    public void ShowAds()
    {
        if (ServerManager.instance.Initialized() == false || Application.internetReachability == NetworkReachability.NotReachable)
        {
            PopupManager.instance.OpenMessage(DataManager.instance.GetVaule("alert_offline"), PopupManager.instance.CloseLastPopup);
        }
        else
        {
            // Opens the ad benefit popup for hearts; unlike the other buttons, no click sound is
            // played.
            PopupManager.instance.OpenBenefitADS(EnumClass.BenefitAdsType.heart);
        }
    }

    public void ShowStorePopup()
    {
        // Store access needs the same server and network checks.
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
