/*
 * Drives the stage selection screen and exposes itself through the static SP. It sets the mode
 * label and the reset button from ModeManager's current mode. It keeps the mail and menu badges in
 * sync by registering UpdateNewIcon with UIManager. Its public methods hand a stage bundle to
 * StageInfoSender before changing scenes, toggle between the two modes, and, after a yes-or-no
 * popup, reset saved data and return to the title scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StageSceneUI : MonoBehaviour
{
    public static StageSceneUI SP;

    public GameObject versionInfoPanel;
    public GameObject dataResetButton;
    public Text modeText;
    public GameObject mailNewIcon;
    public GameObject menuNewIcon;

    public enum playMode
    {
        ChallengeMode,
        DesiginMode,
    };

    void Awake()
    {
        SP = this;
    }

    void Start()
    {
        RefreshUIForMode();
        Singleton<UIManager>.instance.AddUpdateNewIcon(UpdateNewIcon);
        // Called once directly so the badges are correct before any update notification arrives.
        UpdateNewIcon();
    }

    void OnDestroy()
    {
        if (Singleton<UIManager>.instance == null)
            return;
        // Removes the callback added in Start so UIManager no longer calls into this destroyed
        // object; this is skipped when no UIManager instance exists.
        Singleton<UIManager>.instance.RemoveUpdateNewIcon(UpdateNewIcon);
    }

    /// <summary>
    /// The mailbox badge shows new mail; the menu's badge a new hero, monster, achievement or
    /// replay.
    /// </summary>
    void UpdateNewIcon()
    {
        mailNewIcon.SetActive(Singleton<GameManager>.instance.IsNewMail());
        menuNewIcon.SetActive(Singleton<GameManager>.instance.IsNewMenu());
    }

    public bool IsSkillInfoPanelActive()
    {
        return false;
    }

    public void LoadGameScene(StageInitialInfo stageInfo)
    {
        // A null stageInfo does nothing. Otherwise the bundle is set before ChangeScene is called.
        if (stageInfo == null) return;
        StageInfoSender.SP.SetStageInfoBundle(stageInfo.stageInfoBundle);
        GameManager.instance.ChangeScene(GameManager.instance.SCENE_NAME_GAME_SCENE);
    }

    public void LoadStressScene(StageInitialInfo stageInfo)
    {
        if (stageInfo == null) return;
        StageInfoSender.SP.SetStageInfoBundle(stageInfo.stageInfoBundle);
        GameManager.instance.ChangeScene(GameManager.instance.SCENE_NAME_STRESS_SCENE);
    }

    public void ChangeMode()
    {
        // Toggles between the two modes. Leaving DesignTest also resets FinallySelectedStage to
        // -1. Any other mode is left unchanged, but the stage scene is still reloaded.
        if(ModeManager.instance.CurrentMode == ModeManager.PlayMode.Challenge)
        {
            ModeManager.instance.CurrentMode = ModeManager.PlayMode.DesignTest;
        }
        else if(ModeManager.instance.CurrentMode == ModeManager.PlayMode.DesignTest)
        {
            ModeManager.instance.CurrentMode = ModeManager.PlayMode.Challenge;
            GameManager.instance.FinallySelectedStage = -1;
        }
        GameManager.instance.ChangeScene(GameManager.instance.SCENE_NAME_STAGE_SCENE);
    }

    void RefreshUIForMode()
    {
        // The null checks let the scene leave out the reset button or the label. A mode other than
        // these two leaves both untouched.
        if (ModeManager.instance.CurrentMode == ModeManager.PlayMode.Challenge)
        {
            if (dataResetButton != null) dataResetButton.SetActive(true);
            if (modeText != null) modeText.text = "Challenge mode";
        }
        else if (ModeManager.instance.CurrentMode == ModeManager.PlayMode.DesignTest)
        {
            if (dataResetButton != null) dataResetButton.SetActive(false);
            if (modeText != null) modeText.text = "Test mode";
        }
    }

    public void CheckInitializeGameData()
    {
        // The yes action resets the data and then closes the popup; the no action only closes it.
        PopupManager.instance.OpenYesOrNo(
            () =>
            {
                InitailizeGameDatas();
                PopupManager.instance.CloseLastPopup();
            },
            () =>
            {
                PopupManager.instance.CloseLastPopup();
            },
            "Do you want to initialize game data?"
        );
    }

    public void InitailizeGameDatas()
    {
        StartCoroutine(LogoutAndInitializeGameDatas());
    }

    private IEnumerator LogoutAndInitializeGameDatas()
    {
        if (ServerManager.instance.IsFacebookLoggedIn())
        {
            ServerManager.instance.FacebookLogOut();
        }

        // Waits one frame after the Facebook logout before resetting local data.
        yield return null;

        DataBank.InitializeGameDatas();
        CharacterManager.InitCharacterAppearance();
        CutSceneManager.InitCutScenePlayed();
        TutorialManager.InitTutorialPlayed();
        CharacterManager.PrepareCharacterForLastStage();
        // The selected stage is cleared here as well, so the title scene starts without a stage
        // picked.
        GameManager.instance.FinallySelectedStage = -1;

        GameManager.instance.ChangeScene(GameManager.instance.SCENE_NAME_TITLE_SCENE);
    }

    public void SetVisibleVersionInfoPanel(bool active)
    {
        versionInfoPanel.SetActive(active);
    }
}
