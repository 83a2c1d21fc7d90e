using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the open popups as a stack. Each Open... creates the popup object under its name (from
/// the prefab of that name when popupPrefabs_ holds one), hands it a Metadata and Inits it.
/// </summary>
public class PopupManager : Singleton<PopupManager>
{
    [SerializeField]
    private List<GameObject> popupPrefabs_;

    private readonly List<GameObject> popups_ = new List<GameObject>();

    public int PopupCount
    {
        get
        {
            popups_.RemoveAll(popup => popup == null);
            return popups_.Count;
        }
    }

    public GameObject LastPopup
    {
        get { return 0 < PopupCount ? popups_[popups_.Count - 1] : null; }
    }

    /// <summary>
    /// The popup is a holder object of that name, with the popup itself as its child.
    /// </summary>
    GameObject Open<T>(string popupName, Metadata metadata) where T : PopupNormal
    {
        GameObject popup = new GameObject(popupName);
        popup.transform.SetParent(transform, false);

        GameObject prefab = popupPrefabs_.Find(item => item != null && item.name == popupName);
        GameObject body = prefab != null ? Instantiate(prefab) : new GameObject();
        body.name = popupName;
        body.transform.SetParent(popup.transform, false);

        T component = body.GetComponent<T>();
        if (component == null)
            component = body.AddComponent<T>();

        popups_.Add(popup);
        if (!component.Init(metadata))
        {
            ClosePopup(popup);
            return null;
        }
        return popup;
    }

    void ClosePopup(GameObject popup)
    {
        popups_.Remove(popup);
        Destroy(popup);
    }

    /// <summary>
    /// A popup that this manager did not open (one placed in a scene) is hidden instead.
    /// </summary>
    public void ClosePopup(PopupNormal popup)
    {
        GameObject holder = popup.transform.parent == null ? null : popup.transform.parent.gameObject;
        if (popups_.Contains(holder))
            ClosePopup(holder);
        else
            popup.gameObject.SetActive(false);
    }

    public void ClosePopup(string popupName)
    {
        GameObject popup = FindPopup(popupName);
        if (popup != null)
            ClosePopup(popup);
    }

    /// <summary>
    /// Leaves the top popup the way its exit does (PopupExit), which then closes it.
    /// </summary>
    public void CloseLastPopup()
    {
        GameObject popup = LastPopup;
        if (popup != null)
            popup.GetComponentInChildren<PopupNormal>().PopupExit(() => ClosePopup(popup));
    }

    /// <summary>
    /// Closes every popup as it is (a scene is being left).
    /// </summary>
    public void CloseAllPopup()
    {
        while (0 < PopupCount)
            ClosePopup(LastPopup);
    }

    /// <summary>
    /// The topmost open popup of that name.
    /// </summary>
    public GameObject FindPopup(string popupName)
    {
        return popups_.FindLast(popup => popup != null && popup.name == popupName);
    }

    public void UpdateDisplay()
    {
        foreach (GameObject popup in popups_.ToArray())
        {
            if (popup != null)
                popup.GetComponentInChildren<PopupNormal>().UpdateDisplay();
        }
    }

    static string Text(string key)
    {
        return Singleton<DataManager>.instance.GetVaule(key);
    }

    public void OpenMessage(string message, Action onButton)
    {
        OpenMessage(message, Text("btn_ok"), onButton);
    }

    public void OpenMessage(string message, string buttonText, Action onButton)
    {
        Metadata metadata = new Metadata();
        metadata["message"] = message;
        metadata["oneButtonText"] = buttonText;
        metadata["oneButtonAction"] = onButton;
        Open<PopupNormal>("PopupMessage", metadata);
    }

    public void OpenSmallUntitle3(string message, string buttonText, Action onButton)
    {
        Metadata metadata = new Metadata();
        metadata["message"] = message;
        metadata["oneButtonText"] = buttonText;
        metadata["oneButtonAction"] = onButton;
        Open<PopupNormal>("PopupSmallUntitle3", metadata);
    }

    /// <summary>
    /// Left answers no, right answers yes; a null answer just closes the popup.
    /// </summary>
    public void OpenYesOrNo(Action yes, Action no, string message)
    {
        Metadata metadata = new Metadata();
        metadata["message"] = message;
        metadata["leftButtonText"] = Text("btn_no");
        metadata["leftButtonAction"] = no;
        metadata["rightButtonText"] = Text("btn_yes");
        metadata["rightButtonAction"] = yes;
        Open<PopupNormal>("PopupYesOrNo", metadata);
    }

    /// <summary>
    /// Opens PopupUseItemConfirm: the one button says yes with buttonText, the exit button says no.
    /// </summary>
    public void OpenFunctionConfirm(Action yes, Action no, string message, string buttonText, int itemCount, EnumClass.ConfirmButtonType type)
    {
        Metadata metadata = new Metadata();
        metadata["message"] = message;
        metadata["oneButtonText"] = buttonText;
        metadata["oneButtonAction"] = yes;
        metadata["exitButtonAction"] = no;
        metadata["itemCount"] = itemCount;
        metadata["buttonType"] = type;
        Open<PopupUseItemConfirm>("PopupUseItemConfirm", metadata);
    }

    public void OpenGemLack(int lackCount, string message, Action onClose = null)
    {
        Metadata metadata = new Metadata();
        metadata["message"] = message;
        metadata["lackCount"] = lackCount.ToString();
        metadata["exitButtonAction"] = onClose;
        Open<PopupGemLack>("PopupGemLack", metadata);
    }

    public void OpenStore(PopupStore.EnumInitTabButton tab, Action exitAction = null, bool useLongTab = false)
    {
        Metadata metadata = new Metadata();
        metadata["initTabButton"] = tab;
        metadata["useLongTab"] = useLongTab;
        metadata["exitButtonAction"] = exitAction;
        Open<PopupStore>("PopupStore", metadata);
    }

    public void OpenHeartCharging()
    {
        Metadata metadata = new Metadata();
        metadata["exitButtonAction"] = null;
        Open<PopupHeartCharging>("PopupHeartCharging", metadata);
    }

    public void OpenHeartCharging2()
    {
        Metadata metadata = new Metadata();
        metadata["exitButtonAction"] = null;
        Open<PopupHeartCharging2>("PopupHeartCharging2", metadata);
    }

    public void OpenHeartsRequest()
    {
        Metadata metadata = new Metadata();
        metadata["exitButtonAction"] = null;
        Open<PopupHeartsRequest>("PopupHeartsRequest", metadata);
    }

    public void OpenGemPurchaseBonus()
    {
        Metadata metadata = new Metadata();
        metadata["exitButtonAction"] = null;
        Open<PopupGemPurchaseBonus>("PopupGemPurchaseBonus", metadata);
    }

    public PopupGameStart OpenGameStart()
    {
        Metadata metadata = new Metadata();
        metadata["exitButtonAction"] = null;
        GameObject popup = Open<PopupGameStart>("PopupGameStart", metadata);
        return popup == null ? null : popup.GetComponentInChildren<PopupGameStart>();
    }

    public void OpenMailbox()
    {
        Metadata metadata = new Metadata();
        metadata["exitButtonAction"] = null;
        Open<PopupMailbox>("PopupMailbox", metadata);
    }

    public void OpenSetting()
    {
        Metadata metadata = new Metadata();
        metadata["exitButtonAction"] = null;
        Open<PopupSetting>("PopupSetting", metadata);
    }

    public void OpenAchievement()
    {
        Metadata metadata = new Metadata();
        metadata["exitButtonAction"] = null;
        Open<PopupAchievement>("PopupAchievement", metadata);
    }

    public void OpenCharacterInfo()
    {
        Metadata metadata = new Metadata();
        metadata["exitButtonAction"] = null;
        Open<PopupCharacterInfo>("PopupCharacterInfo", metadata);
    }

    /// <summary>
    /// Offers an ad for the benefit; yes plays it through the server, whose answer grants it.
    /// </summary>
    public void OpenBenefitADS(EnumClass.BenefitAdsType type)
    {
        OpenYesOrNo(() =>
        {
            CloseLastPopup();
            Singleton<ServerManager>.instance.PlayAd(type);
        }, null, Text("ads_offer_" + type));
    }

    public void OpenCredit(Action onFinish)
    {
        Metadata metadata = new Metadata();
        metadata["title"] = Text("setting_info3");
        metadata["message"] = Text("credit_msg");
        metadata["oneButtonText"] = Text("btn_ok");
        metadata["oneButtonAction"] = onFinish;
        Open<PopupNormal>("PopupCredit", metadata);
    }

    /// <summary>
    /// A cut scene watched to its end is marked played, a new replay the first time, then onFinish
    /// runs.
    /// </summary>
    public void OpenCutScene(EnumClass.EnumCutScene cutScene, Action onFinish)
    {
        Metadata metadata = new Metadata();
        metadata["EnumCutScene"] = cutScene;
        metadata["FinishAction"] = (Action)(() =>
        {
            if (!CutSceneManager.IsCutScenePlayed(cutScene))
                GameManager.instance.SetNewReplay();
            CutSceneManager.SetCutScenePlayed(cutScene);
            if (onFinish != null)
                onFinish();
        });
        Open<PopupCutScene>("PopupCutScene", metadata);
    }

    /// <summary>
    /// Asks before quitting; no closes the popup.
    /// </summary>
    public GameObject OpenApplicationQuit(Action onYes)
    {
        Metadata metadata = new Metadata();
        metadata["message"] = Text("quit_msg");
        metadata["leftButtonText"] = Text("btn_no");
        metadata["leftButtonAction"] = null;
        metadata["rightButtonText"] = Text("btn_yes");
        metadata["rightButtonAction"] = onYes;
        return Open<PopupNormal>("PopupApplicationQuit", metadata);
    }
}
