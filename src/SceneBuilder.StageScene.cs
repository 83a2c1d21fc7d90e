using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneBuilder
{
    // The lobby map: one marker per stage along a world-space strip, read by StageMap. The UI
    // follows it through the canvas of the lobby size.
    const int LobbyStageCount = 100;            // ProfileControl and FriendProfilesControl count 100 buttons.
    const int LobbyChapterCount = 10;           // 10 stages a chapter.
    const float LobbyStageSpacing = 1.5f;       // World units between two stage markers.
    const float LobbyFirstStageX = 1.0f;        // Within the screen's left half when the map opens at its start.

    static void BuildStageScene()
    {
        if (StageInfoSender.SP == null)
            Add<StageInfoSender>("StageInfoSender");

        GameObject device = Make("DeviceManager");
        DeviceManager deviceManager = device.AddComponent<DeviceManager>();
        deviceManager.versionTextAsset = Asset("Version");
        deviceManager.logTextAsset = Asset("UpdateLog");
        device.SetActive(true);

        GameObject cameraObject = Make("Main Camera");
        cameraObject.tag = "MainCamera";
        cameraObject.transform.position = new Vector3(0f, 0f, -10f);
        cameraObject.AddComponent<Camera>();
        cameraObject.SetActive(true);

        GameObject canvas = Make("Canvas");
        canvas.AddComponent<Canvas>();
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(720f, 1280f);

        GameObject content = BuildLobbyContent(canvas.transform);
        GameObject ui = BuildLobbyUI(canvas.transform);

        GameObject touchPrevent = Make("TouchPrevent", canvas.transform);
        touchPrevent.AddComponent<Image>();

        GameObject profile = Make("Profile", content.transform);
        ProfileControl profileControl = profile.AddComponent<ProfileControl>();
        SetField(profileControl, "lobbyUI", ui);
        SetField(profileControl, "touchPrevent", touchPrevent);
        ((GameObject)GetField(profileControl, "facebookThumbnail_")).SetActive(false);
        profile.SetActive(true);

        canvas.SetActive(true);

        BuildStageMap();

        GameObject dummy = Make("DummyManager");
        dummy.AddComponent<DummyManager>();
        Add<FPSDisplay>("FPSDisplay", dummy.transform);
        Add<KVButton>("KVButton", dummy.transform);
        dummy.SetActive(true);
    }

    /// <summary>
    /// The scroll content (tag "LobbyContent") that the map follows, with the stage buttons, the
    /// chapter notices and the friends' markers; the player's marker is added by the caller.
    /// </summary>
    static GameObject BuildLobbyContent(Transform canvas)
    {
        GameObject content = Make("Content", canvas);
        content.tag = "LobbyContent";
        content.AddComponent<RectTransform>();
        content.AddComponent<ContentSize>();
        content.SetActive(true);

        GameObject notices = Make("StageNotices", content.transform);
        notices.AddComponent<RectTransform>();
        StageNoticeControl noticeControl = notices.AddComponent<StageNoticeControl>();
        SetField(noticeControl, "chpaterMax_", LobbyChapterCount);
        for (int i = 0; i < LobbyChapterCount; i++)
            Add<Image>(string.Format("Notice{0:00}", i + 1), notices.transform);
        notices.SetActive(true);

        GameObject buttons = Make("StageButtons", content.transform);
        buttons.AddComponent<RectTransform>();
        StageButtonControl buttonControl = buttons.AddComponent<StageButtonControl>();
        SetField(buttonControl, "stageButtonPrefab_", StageButtonPrefab());
        ((ParticleSystem)GetField(buttonControl, "openParticle_")).name = "OpenParticle";
        buttons.SetActive(true);

        GameObject friends = Make("FriendProfiles", content.transform);
        friends.AddComponent<RectTransform>();
        FriendProfilesControl friendsControl = friends.AddComponent<FriendProfilesControl>();
        SetField(friendsControl, "friendProfilesPrefab", FriendProfilesPrefab());
        friends.SetActive(true);

        return content;
    }

    static GameObject StageButtonPrefab()
    {
        GameObject prefab = Resources.Load<GameObject>("StageButton");
        prefab.AddComponent<RectTransform>();
        prefab.AddComponent<Image>();
        prefab.AddComponent<Button>();
        StageButton stageButton = prefab.AddComponent<StageButton>();
        ((Component)GetField(stageButton, "numberText_")).name = "Number";
        ((GameObject)GetField(stageButton, "lock_")).name = "Lock";
        List<GameObject> stars = new List<GameObject>();
        for (int i = 0; i < 3; i++)
            stars.Add(Add<Image>("Star" + (i + 1), prefab.transform).gameObject);
        SetField(stageButton, "stars_", stars);
        return prefab;
    }

    /// <summary>
    /// A group of up to three friends' pictures.
    /// </summary>
    static GameObject FriendProfilesPrefab()
    {
        GameObject prefab = Resources.Load<GameObject>("FriendProfiles");
        prefab.AddComponent<RectTransform>();
        prefab.AddComponent<Animator>();
        FriendProfiles friendProfiles = prefab.AddComponent<FriendProfiles>();
        SetField(friendProfiles, "friendProfileArray", PictureFrames(prefab.transform, 3));
        return prefab;
    }

    /// <summary>
    /// Pictures of friends, each in a frame ("Frame1" on) that is shown when its picture is used.
    /// </summary>
    static RawImage[] PictureFrames(Transform parent, int count)
    {
        RawImage[] pictures = new RawImage[count];
        for (int i = 0; i < pictures.Length; i++)
        {
            GameObject frame = Add<Image>("Frame" + (i + 1), parent).gameObject;
            frame.SetActive(false);
            pictures[i] = Add<RawImage>("Picture", frame.transform);
        }
        return pictures;
    }

    /// <summary>
    /// The lobby's buttons and hearts, on the StageSceneUI. Each button's OnClick is the handler
    /// named beside it.
    /// </summary>
    static GameObject BuildLobbyUI(Transform canvas)
    {
        GameObject ui = Make("StageSceneUI", canvas);
        ui.AddComponent<RectTransform>();
        StageSceneUI stageSceneUI = ui.AddComponent<StageSceneUI>();
        stageSceneUI.versionInfoPanel.AddComponent<VersionInfoPanel>();
        stageSceneUI.versionInfoPanel.SetActive(false);
        stageSceneUI.dataResetButton.name = "DataResetButton";     // StageSceneUI.CheckInitializeGameData
        stageSceneUI.dataResetButton.AddComponent<Button>();
        stageSceneUI.modeText.name = "ModeText";
        Add<Button>("ModeButton", ui.transform);                    // StageSceneUI.ChangeMode
        Add<Button>("VersionButton", ui.transform);                 // StageSceneUI.SetVisibleVersionInfoPanel(true)
        Add<Button>("SettingButton", ui.transform);                 // PopupManager.OpenSetting
        Transform mailboxButton = Add<Button>("MailboxButton", ui.transform).transform;  // PopupManager.OpenMailbox
        Add<Button>("StoreButton", ui.transform);                   // PopupManager.OpenStore(gem)
        Add<Button>("AchievementButton", ui.transform);             // PopupManager.OpenAchievement
        Add<Button>("CharacterInfoButton", ui.transform);           // PopupManager.OpenCharacterInfo
        // The badges, on the mailbox and on the menu (achievements, roster and replay).
        stageSceneUI.mailNewIcon.name = "MailNewIcon";
        stageSceneUI.mailNewIcon.AddComponent<Text>().text = "New";
        stageSceneUI.mailNewIcon.transform.SetParent(mailboxButton, false);
        stageSceneUI.menuNewIcon.name = "MenuNewIcon";
        stageSceneUI.menuNewIcon.AddComponent<Text>().text = "New";

        BuildHeartPanel(ui.transform);

        ui.SetActive(true);
        return ui;
    }

    /// <summary>
    /// The hearts, with the plus button and the spot the heart-lack help points at.
    /// </summary>
    static void BuildHeartPanel(Transform parent)
    {
        GameObject hearts = Make("HeartPanel", parent);
        hearts.AddComponent<RectTransform>();
        GameHeartPanel heartPanel = hearts.AddComponent<GameHeartPanel>();
        Image[] heartImages = new Image[5];                     // GameManager.HEART_COUNT_MAX
        for (int i = 0; i < heartImages.Length; i++)
        {
            heartImages[i] = Add<Image>("Heart" + (i + 1), hearts.transform);
            heartImages[i].transform.localPosition = new Vector3(-120f + 60f * i, 0f, 0f);
        }
        SetField(heartPanel, "heartImageArray_", heartImages);
        ((Image)GetField(heartPanel, "flyingHeart")).name = "FlyingHeart";
        GameObject plusButton = (GameObject)GetField(heartPanel, "heartPluseButton");
        plusButton.name = "HeartPlusButton";                        // GameHeartPanel.ShowHeartChargingPopup
        plusButton.AddComponent<Button>();
        plusButton.transform.localPosition = new Vector3(180f, 0f, 0f);
        Add<RectTransform>("TutPos", hearts.transform).localPosition = plusButton.transform.localPosition;
        hearts.SetActive(true);
    }

    /// <summary>
    /// The world map: a marker per stage (tag "LobbyStage", names in stage order), a marker per
    /// chapter notice ("LobbyNotice"), and a front layer of "LobbyFront" objects that scrolls
    /// faster than the map. The map's local x runs from its start (0) to its end.
    /// </summary>
    static void BuildStageMap()
    {
        GameObject map = Make("StageMap");
        StageMap stageMap = map.AddComponent<StageMap>();

        Transform start = Add<Transform>("Start", map.transform);
        Transform end = Add<Transform>("End", map.transform);
        end.localPosition = new Vector3(LobbyFirstStageX * 2f + LobbyStageSpacing * (LobbyStageCount - 1), 0f, 0f);
        stageMap.startTransform = start;
        stageMap.endTransform = end;

        for (int i = 0; i < LobbyStageCount; i++)
        {
            GameObject marker = new GameObject(string.Format("Stage{0:000}", i + 1));
            marker.tag = "LobbyStage";
            marker.transform.SetParent(map.transform, false);
            marker.transform.localPosition = new Vector3(LobbyFirstStageX + LobbyStageSpacing * i, i % 2 == 0 ? -1f : 1f, 0f);
        }

        int stagesPerChapter = LobbyStageCount / LobbyChapterCount;
        for (int i = 0; i < LobbyChapterCount; i++)
        {
            GameObject notice = new GameObject(string.Format("Notice{0:00}", i + 1));
            notice.tag = "LobbyNotice";
            notice.transform.SetParent(map.transform, false);
            notice.transform.localPosition = new Vector3(LobbyFirstStageX + LobbyStageSpacing * (i * stagesPerChapter - 0.5f), 2.5f, 0f);
        }

        GameObject front = new GameObject("Front");
        front.transform.SetParent(map.transform, false);
        for (int i = 0; i < 3; i++)
        {
            GameObject frontObject = new GameObject(string.Format("Front{0:00}", i + 1));
            frontObject.tag = "LobbyFront";
            frontObject.transform.SetParent(front.transform, false);
            frontObject.transform.localPosition = new Vector3(10f + 50f * i, -3.5f, 0f);
        }
        SetField(stageMap, "frontObject_", front);
        SetField(stageMap, "frontScrollSpeed_", 1.2f);

        map.SetActive(true);
    }
}
