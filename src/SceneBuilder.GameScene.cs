using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public static partial class SceneBuilder
{
    // ---- GameScene -----------------------------------------------------------------------

    const int LANE_COUNT = 5;
    const int MONSTER_PANEL_COUNT = 6;

    /// <summary>
    /// The battle: the camera rig with the lane starts, the battle managers, the background, and
    /// the canvas with gauges, monster panels, lanes, timer, score, result panel and tutorial. The
    /// stage itself (heroes and monsters) is built by GameSceneUI from StageInfoSender.
    /// </summary>
    static void BuildGameScene()
    {
        GameObject rig = BuildCameraRig();
        BuildPlayManager(rig.transform);

        Add<ParticleManager>("ParticleManager");
        Add<TileManager>("TileManager");
        GameObject spawner = Make("DropItemSpawner");
        spawner.AddComponent<DropItemSpawner>().dropItemPrefab = DropItemPrefab();
        spawner.SetActive(true);
        BuildBackground();

        GameObject floors = Make("ShineFloors");
        for (int i = 0; i < LANE_COUNT; i++)
            Add<Animator>("Floor" + i, floors.transform);
        floors.AddComponent<ShineFloors>();
        floors.SetActive(true);

        GameObject canvasObject = Make("Canvas");
        canvasObject.AddComponent<Canvas>();
        ((RectTransform)canvasObject.transform).sizeDelta = new Vector2(1280f, 720f);
        Transform canvas = canvasObject.transform;

        GaugeView gaugeView = Add<GaugeView>("GaugeView", canvas);
        gaugeView.hpGaugePrefab = HPGaugePrefab();
        gaugeView.ItemGaugePrefab = ItemGaugePrefab();

        MonsterStatePanelGroup panelGroup = BuildMonsterStatePanels(canvas);
        LineTouchManager lineTouchManager = BuildLines(canvas);
        GameTimer gameTimer = BuildTimer(canvas);
        Add<GameScorePanel>("GameScorePanel", canvas);
        BuildHeartPanel(canvas);
        Add<SkillPanel>("SkillPanel", canvas);
        FloatingTextManager floatingTextManager = Add<FloatingTextManager>("FloatingTextManager", canvas);
        floatingTextManager.floatingTextPrefab = FloatingTextPrefab();
        BuildHoverView(canvas);

        GameSceneUI gameSceneUI = Add<GameSceneUI>("GameSceneUI", canvas);
        BuildResultPanel(gameSceneUI.resultPanel);
        // The start popup is opened through PopupManager.
        Discard(gameSceneUI.gameStartPopup.gameObject);
        gameSceneUI.gameStartPopup = null;
        gameSceneUI.itemAcquireImage.transform.SetParent(gameSceneUI.itemAcquirePanel.transform, false);
        gameSceneUI.itemAcquireText.transform.SetParent(gameSceneUI.itemAcquirePanel.transform, false);

        BuildTutorial(canvas, panelGroup, lineTouchManager, gameTimer);
        canvasObject.SetActive(true);
    }

    /// <summary>
    /// Drops a blank placeholder that a field got when its component was added and that the
    /// scene does not use (it is never awake: its root is not active yet).
    /// </summary>
    static void Discard(GameObject placeholder)
    {
        placeholder.SetActive(false);
        Object.Destroy(placeholder);
    }

    /// <summary>
    /// An empty object under parent, active in itself.
    /// </summary>
    static GameObject EmptyChild(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// The camera follows the heroes; the lane starts move with it.
    /// </summary>
    static GameObject BuildCameraRig()
    {
        GameObject rig = Make("GameCamera");
        GameCamera gameCamera = rig.AddComponent<GameCamera>();
        GameObject cameraObject = gameCamera.mainCamera.gameObject;
        cameraObject.name = "MainCamera";
        cameraObject.tag = "MainCamera";
        Discard(gameCamera.animator.gameObject);
        gameCamera.animator = cameraObject.AddComponent<Animator>();
        rig.SetActive(true);
        return rig;
    }

    /// <summary>
    /// Lane i: heroes start at x -40 and monsters at x 60, at z 40 - 20 i.
    /// </summary>
    static void BuildPlayManager(Transform rig)
    {
        GameObject go = Make("PlayManager");
        PlayManager playManager = go.AddComponent<PlayManager>();
        for (int i = 0; i < LANE_COUNT; i++)
        {
            Transform heroStart = EmptyChild("HeroStart" + i, rig).transform;
            heroStart.localPosition = new Vector3(-40f, 0f, 40f - 20f * i);
            playManager.heroStartPositionList.Add(heroStart);

            Transform monsterStart = EmptyChild("MonsterStart" + i, rig).transform;
            monsterStart.localPosition = new Vector3(60f, 0f, 40f - 20f * i);
            playManager.monsterStartPositionList.Add(monsterStart);
        }
        playManager.monsterSpawnRange = 3f;
        playManager.projectiles.name = "Projectiles";
        go.SetActive(true);
    }

    /// <summary>
    /// Three pieces 100 apart, and a clear black overlay that darkens while play is paused.
    /// </summary>
    static void BuildBackground()
    {
        GameObject go = Make("GameBG");
        GameBG gameBG = go.AddComponent<GameBG>();
        Transform[] pieces = { gameBG.BG1Transform, gameBG.BG2Transform, gameBG.BG3Transform };
        for (int i = 0; i < pieces.Length; i++)
        {
            pieces[i].gameObject.AddComponent<SpriteRenderer>();
            pieces[i].localPosition = new Vector3(-100f + 100f * i, 0f, 0f);
        }
        gameBG.BlackRenderer.color = new Color(0f, 0f, 0f, 0f);
        go.SetActive(true);
    }

    // ---- prefabs -------------------------------------------------------------------------

    static GameObject HPGaugePrefab()
    {
        GameObject prefab = Resources.Load<GameObject>("HPGauge");
        prefab.AddComponent<RectTransform>();
        HPGauge hpGauge = prefab.AddComponent<HPGauge>();
        for (int i = 0; i < 5; i++)
            hpGauge.gaugeSpriteList.Add(new Sprite { name = "gauge" + (i + 1) });
        hpGauge.gaugeSpriteWhite = new Sprite { name = "gaugeWhite" };
        EmptyChild("TutPos", prefab.transform);
        return prefab;
    }

    static GameObject ItemGaugePrefab()
    {
        GameObject prefab = Resources.Load<GameObject>("ItemGauge");
        prefab.AddComponent<Image>();
        prefab.AddComponent<Animator>();
        prefab.AddComponent<ItemGauge>();
        EmptyChild("TutPos", prefab.transform);
        return prefab;
    }

    /// <summary>
    /// The text rises and fades in a clip of this length, at whose end an event removes it.
    /// </summary>
    const float FLOATING_TEXT_TIME = 1f;

    static GameObject FloatingTextPrefab()
    {
        GameObject prefab = Resources.Load<GameObject>("FloatingText");
        FloatingText floatingText = prefab.AddComponent<FloatingText>();
        Discard(floatingText.animator.gameObject);
        floatingText.animator = prefab.AddComponent<Animator>();
        AnimationClip clip = new AnimationClip { name = "FloatingText", length = FLOATING_TEXT_TIME };
        clip.AddEvent(new AnimationEvent { functionName = "Destroy", time = FLOATING_TEXT_TIME });
        floatingText.animator.clips.Add(clip);
        return prefab;
    }

    /// <summary>
    /// The popups around a stage's start: the start popup, its stars empty as the animation that
    /// fills them expects, and the heart charging popups, whose charging button holds the spot the
    /// trial-heart tutorial points at.
    /// </summary>
    static List<GameObject> StartPopupPrefabs()
    {
        GameObject gameStart = Resources.Load<GameObject>("PopupGameStart");
        EmptyStars(gameStart.AddComponent<PopupGameStart>());
        return new List<GameObject> { gameStart, HeartChargingPrefab<PopupHeartCharging>(), HeartChargingPrefab<PopupHeartCharging2>() };
    }

    static GameObject HeartChargingPrefab<T>() where T : PopupNormal
    {
        GameObject prefab = Resources.Load<GameObject>(typeof(T).Name);
        T popup = prefab.AddComponent<T>();
        EmptyChild("TutPos", ((Button)GetField(popup, "heartChargingButton_")).transform);
        return prefab;
    }

    static void EmptyStars(Component owner)
    {
        for (int i = 1; i <= 3; i++)
            ((Image)GetField(owner, "starOn" + i)).fillAmount = 0f;
    }

    static GameObject DropItemPrefab()
    {
        GameObject prefab = Resources.Load<GameObject>("DropItem");
        prefab.AddComponent<Rigidbody>();
        prefab.AddComponent<BoxCollider>().size = new Vector3(3f, 3f, 3f);
        prefab.AddComponent<DropItem>();
        return prefab;
    }

    // ---- canvas --------------------------------------------------------------------------

    /// <summary>
    /// Six monster queues; each panel's background is its own image, its item shows for which
    /// hero class it is (one picture per Item.UsableClass).
    /// </summary>
    static MonsterStatePanelGroup BuildMonsterStatePanels(Transform canvas)
    {
        MonsterStatePanelGroup group = Add<MonsterStatePanelGroup>("MonsterStatePanelGroup", canvas);
        group.bgNomal = new Sprite { name = "panel_normal" };
        group.bgBoss = new Sprite { name = "panel_boss" };
        group.bgSelect = new Sprite { name = "panel_select" };

        for (int i = 0; i < MONSTER_PANEL_COUNT; i++)
        {
            GameObject go = EmptyChild("MonsterStatePanel" + i, group.transform);
            Image background = go.AddComponent<Image>();
            MonsterStatePanel panel = go.AddComponent<MonsterStatePanel>();
            Discard(panel.bgImage.gameObject);
            panel.bgImage = background;
            foreach (string usableClass in System.Enum.GetNames(typeof(Item.UsableClass)))
                panel.heroSpriteList.Add(new Sprite { name = "class_" + usableClass });
            panel.itemImage.gameObject.SetActive(false);
            panel.itemHeroImage.gameObject.SetActive(false);
            EmptyChild("TutPos", go.transform);
            group.monsterStatePanelList.Add(panel);
        }
        return group;
    }

    static LineTouchManager BuildLines(Transform canvas)
    {
        LineTouchManager lineTouchManager = Add<LineTouchManager>("LineTouchManager", canvas);
        lineTouchManager.bossMessageText.gameObject.SetActive(false);
        for (int i = 0; i < LANE_COUNT; i++)
        {
            LineTouchPanel panel = Add<LineTouchPanel>("LineTouchPanel" + i, lineTouchManager.transform);
            panel.lineIndex = i;
            panel.bossMode.gameObject.SetActive(false);
            lineTouchManager.lineToucnPanelList.Add(panel);
        }
        return lineTouchManager;
    }

    /// <summary>
    /// The count, and the "+" button with the count of time items on it.
    /// </summary>
    static GameTimer BuildTimer(Transform canvas)
    {
        GameObject go = Make("GameTimer", canvas);
        GameTimer gameTimer = go.AddComponent<GameTimer>();
        gameTimer.button.AddComponent<Button>();
        gameTimer.itemCount.transform.SetParent(gameTimer.button.transform, false);
        EmptyChild("TutPos", go.transform);
        go.SetActive(true);
        return gameTimer;
    }

    /// <summary>
    /// The ghosts of the stage's monsters, shown while one is dragged to a lane (named like the
    /// monsters without "Monster").
    /// </summary>
    static void BuildHoverView(Transform canvas)
    {
        HoverView hoverView = Add<HoverView>("HoverView", canvas);
        List<Transform> ghosts = new List<Transform>();
        if (StageInfoSender.SP != null)
        {
            foreach (StageMonsterInfo entry in StageInfoSender.SP.GetStageInfoBundle().GetStageMonsterInfoList())
            {
                MonsterInfo info = entry.monsterSkin != null ? entry.monsterSkin.monsterInfo : entry.cMonsterInfo;
                if (!entry.usable || info == null || ghosts.Exists(ghost => ghost.name == info.keyword))
                    continue;

                GameObject ghost = EmptyChild(info.keyword, hoverView.transform);
                ghost.SetActive(false);
                ghosts.Add(ghost.transform);
            }
        }
        SetField(hoverView, "hoverMonsterList", ghosts);
    }

    /// <summary>
    /// One face, experience bar, level-up mark, item picture and level text per hero class.
    /// </summary>
    static void BuildResultPanel(GameResultPanel resultPanel)
    {
        GameObject go = resultPanel.gameObject;
        // The stars' particle spot.
        EmptyChild("Particle", go.transform);
        EmptyStars(resultPanel);
        // The buttons show once the experience has filled up.
        resultPanel.HideButtons();
        // A button's price shows with it; the offer button has its text and one icon per offer.
        Under(resultPanel, "reviveButton", "reviveItemImage", "reviveItemCount");
        Under(resultPanel, "jumpButton", "jumpItemImage");
        GameObject proposeButton = (GameObject)GetField(resultPanel, "proposeButton");
        Add<TextMeshProUGUI>("Text", proposeButton.transform);
        List<GameObject> proposeIcons = new List<GameObject>();
        for (GameResultPanel.E_PROPOSE propose = 0; propose < GameResultPanel.E_PROPOSE._END; propose++)
        {
            GameObject icon = EmptyChild("Icon" + propose, proposeButton.transform);
            if (propose == GameResultPanel.E_PROPOSE._JUMP)
                Add<TextMeshProUGUI>("Count", icon.transform);
            proposeIcons.Add(icon);
        }
        SetField(resultPanel, "proposeIcons", proposeIcons);

        List<Image> faces = new List<Image>();
        List<Image> expFills = new List<Image>();
        List<GameObject> levelUpBgs = new List<GameObject>();
        List<GameObject> levelUpTexts = new List<GameObject>();
        List<Image> acquiredImages = new List<Image>();
        List<TextMeshProUGUI> levelTexts = new List<TextMeshProUGUI>();
        List<Sprite> faceSprites = new List<Sprite>();
        foreach (string classType in System.Enum.GetNames(typeof(Hero.ClassType)))
        {
            Transform hero = EmptyChild("Hero" + classType, go.transform).transform;

            Image face = Add<Image>("Face", hero);
            EmptyChild("Particle", face.transform);
            faces.Add(face);

            Image expFill = Add<Image>("ExpFill", EmptyChild("ExpBar", hero).transform);
            EmptyChild("TutPos", expFill.transform);
            expFills.Add(expFill);

            GameObject levelUpBg = EmptyChild("LevelUpBg", hero);
            levelUpBg.SetActive(false);
            levelUpBgs.Add(levelUpBg);
            GameObject levelUpText = EmptyChild("LevelUpText", hero);
            levelUpText.SetActive(false);
            levelUpTexts.Add(levelUpText);

            Image acquired = Add<Image>("AcquiredItem", hero);
            acquired.gameObject.SetActive(false);
            acquiredImages.Add(acquired);

            levelTexts.Add(Add<TextMeshProUGUI>("Level", hero));
            faceSprites.Add(new Sprite { name = "face_" + classType });
        }
        SetField(resultPanel, "heroFaceImageList", faces);
        SetField(resultPanel, "heroExpFillImageList", expFills);
        SetField(resultPanel, "heroLevelUpBgList", levelUpBgs);
        SetField(resultPanel, "heroLevelUpTextList", levelUpTexts);
        SetField(resultPanel, "heroAcquiredImageList", acquiredImages);
        SetField(resultPanel, "heroLevelTextList", levelTexts);
        SetField(resultPanel, "heroFaceSpriteList", faceSprites);
    }

    // ---- tutorial ------------------------------------------------------------------------

    /// <summary>
    /// What a tutorial step does: pause the battle when it shows, resume and hide on a touch, and
    /// which parts of the screen it lifts above the dark overlay.
    /// </summary>
    const int PAUSE = 1, RESUME = 2, TOUCH_HIDE = 4, BLACK = 8, HAND = 16, HAND_DRAG = 32;

    /// <summary>
    /// The overlay, the pointing hand, the message box and one set per tutorial step
    /// (TutorialManager's steps; the texts are "tutorial_" + id in the string table).
    /// </summary>
    static void BuildTutorial(Transform canvas, MonsterStatePanelGroup panelGroup, LineTouchManager lineTouchManager, GameTimer gameTimer)
    {
        GameObject go = Make("GameTutorial", canvas);
        GameTutorial tutorial = go.AddComponent<GameTutorial>();

        tutorial.bgBlack.AddComponent<Image>();
        tutorial.bgBlack.SetActive(false);
        // Lifted parts of the screen are put here, above the overlay; the battle's touch checks
        // look for this name.
        tutorial.tutorialRoot.name = "TutorialUIRoot";
        tutorial.tutorialRoot.SetAsLastSibling();
        tutorial.handImage.transform.SetParent(tutorial.hand.transform, false);
        tutorial.handImage.gameObject.AddComponent<Animator>();
        tutorial.handImage.enabled = false;
        tutorial.messageBox.AddComponent<Image>();
        Add<TextMeshProUGUI>("Text", tutorial.messageBox.transform);
        tutorial.messageBox.transform.SetAsLastSibling();
        tutorial.messageBox.SetActive(false);
        Discard(tutorial.normalSet);
        tutorial.normalSet = null;

        Transform lines = lineTouchManager.transform;
        Transform timer = gameTimer.transform;
        Transform panels = panelGroup.transform;
        // The panel selected at the start (its item is the one the item steps talk about); a
        // lifted panel can still be chosen while play is paused.
        Transform firstPanel = panelGroup.monsterStatePanelList[0].transform;

        tutorial.tutorialSetList = new List<TutorialSet>
        {
            // The first battle: what the cards are, the timer, then sending a monster to a lane
            // (a lane touch ends Summon_4, Summon_5 follows, Summon_6 comes with the first kill).
            Step(go, "Summon_1", PAUSE | TOUCH_HIDE | BLACK),
            Step(go, "Summon_2", PAUSE | TOUCH_HIDE | BLACK, firstPanel),
            Step(go, "Summon_3", PAUSE | TOUCH_HIDE | BLACK, timer),
            Step(go, "Summon_4", PAUSE | BLACK | HAND | HAND_DRAG, lines, firstPanel),
            Step(go, "Summon_5", TOUCH_HIDE),
            Step(go, "Summon_6", TOUCH_HIDE),
            // The count ran out: a touch sends every monster left.
            Step(go, "TimeOut_1", PAUSE | RESUME | TOUCH_HIDE | BLACK, timer),
            Step(go, "Posion_1", PAUSE | RESUME | TOUCH_HIDE | BLACK, firstPanel),
            Step(go, "Posion_2", TOUCH_HIDE | HAND, lines),
            Step(go, "Posion_3", TOUCH_HIDE),
            Step(go, "Posion_4", TOUCH_HIDE),
            Step(go, "Equip_1", PAUSE | TOUCH_HIDE | BLACK, firstPanel),
            Step(go, "Equip_2", PAUSE | RESUME | TOUCH_HIDE | BLACK, firstPanel),
            Step(go, "Equip_3", TOUCH_HIDE | HAND, lines),
            Step(go, "Skill_1", PAUSE | TOUCH_HIDE | BLACK, firstPanel),
            Step(go, "Skill_2", PAUSE | RESUME | TOUCH_HIDE | BLACK, firstPanel),
            Step(go, "Skill_3", TOUCH_HIDE),
            Step(go, "Skill_4", TOUCH_HIDE),
            Step(go, "MissItem_1", TOUCH_HIDE),
            Step(go, "Boss_1", PAUSE | RESUME | TOUCH_HIDE | BLACK, panels),
            // Shown while the player picks the boss's new lane (the lane touch resumes).
            Step(go, "Boss_2", TOUCH_HIDE, lines),
            Step(go, "StageFail_1", TOUCH_HIDE | HAND),
            Step(go, "RecoverHP_1", TOUCH_HIDE),
            Step(go, "TrialHeart_1", TOUCH_HIDE | HAND),
            Step(go, "TrialHeart_2", TOUCH_HIDE | HAND),
            Step(go, "TrialHeart_3", TOUCH_HIDE | HAND),
            Step(go, "TrialRevive_1", TOUCH_HIDE | HAND),
            Step(go, "TrialTime_1", TOUCH_HIDE | HAND),
        };
        go.SetActive(true);
    }

    static TutorialSet Step(GameObject tutorial, string id, int flags, Transform ui = null, Transform ui2 = null)
    {
        GameObject setObject = EmptyChild(id, tutorial.transform);
        GameObject set = EmptyChild("Set", setObject.transform);
        set.AddComponent<RectTransform>();
        EmptyChild("MessageLocation", set.transform).AddComponent<RectTransform>();
        setObject.SetActive(false);

        return new TutorialSet
        {
            id = id,
            stageNumber = 0,
            keyword = "tutorial_" + id,
            tutorial = setObject,
            ui = ui,
            ui2 = ui2,
            useTimePause = (flags & PAUSE) != 0,
            useTimeResume = (flags & RESUME) != 0,
            useTouchHide = (flags & TOUCH_HIDE) != 0,
            useBlackBG = (flags & BLACK) != 0,
            useHandImage = (flags & HAND) != 0,
            useHandAnim = (flags & HAND_DRAG) != 0,
        };
    }
}
