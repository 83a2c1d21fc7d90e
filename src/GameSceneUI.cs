using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Controller of the GameScene: builds the stage handed over by StageInfoSender (heroes in their
/// lanes, monster queues in the state panels, timer, background, experience table, result panel),
/// shows the cut scenes that are due and the game-start popup, starts the battle, shows the result
/// window, the item-acquired notice and the leave-the-stage question, and changes scenes.
/// </summary>
public class GameSceneUI : MonoBehaviour
{
    public static GameSceneUI SP;

    private const int LANE_COUNT = 5;
    private const int CHAPTER_STAGE_COUNT = 10;

    public GameResultPanel resultPanel;
    public PopupGameStart gameStartPopup;

    public GameObject itemAcquirePanel;
    public Image itemAcquireImage;
    public TextMeshProUGUI itemAcquireText;
    public float itemAcquireShowTime = 2f;

    /// <summary>Text key of the leave-the-stage question.</summary>
    public string exitCheckMessageKey = "msg_exitstage";

    private StageInfoBundle bundle;
    private bool prepared;
    private bool playStarted;
    private bool pausedForExit;

    void Awake()
    {
        SP = this;
    }

    IEnumerator Start()
    {
        if (resultPanel != null)
            resultPanel.gameObject.SetActive(false);
        if (gameStartPopup != null)
            gameStartPopup.gameObject.SetActive(false);
        if (itemAcquirePanel != null)
            itemAcquirePanel.SetActive(false);

        // The stage is built once every object of the scene has run its own Start.
        yield return null;

        PrepareStage();
        if (prepared)
            ShowOpening();
    }

    //------------------------------------------------------------------------------------------
    // Stage set-up
    //------------------------------------------------------------------------------------------

    private void PrepareStage()
    {
        if (StageInfoSender.SP == null || PlayManager.SP == null || MonsterStatePanelGroup.SP == null)
        {
            Debug.LogError("GameSceneUI: StageInfoSender, PlayManager and MonsterStatePanelGroup are needed to build the stage.");
            return;
        }

        bundle = ReadBundle();

        bool normalMode = IsNormalMode();
        if (normalMode)
        {
            // Saved levels and equipment replace the stage's own.
            CharacterManager.MergeHeroDatas(ref bundle);
            CharacterManager.SetAppearanceForStage(bundle);
        }

        if (GameBG.SP != null && bundle.bgSprite != null)
            GameBG.SP.SetBGSprite(bundle.bgSprite);
        if (GameTimer.SP != null)
            GameTimer.SP.SetTime(bundle.countTime);
        if (GameScorePanel.SP != null)
            GameScorePanel.SP.SetScore(0);

        InitExpCalculator();

        SpawnHeroes(normalMode);
        SpawnMonsters();
        prepared = true;

        // Levels and experience as they are before the battle, for the result screen.
        if (resultPanel != null)
            resultPanel.Initialize(bundle);
    }

    /// <summary>
    /// The stage as handed over; a bundle still holding skins (as authored) is copied first, which
    /// gives every entry its own infos.
    /// </summary>
    private StageInfoBundle ReadBundle()
    {
        StageInfoBundle received = StageInfoSender.SP.GetStageInfoBundle();

        bool authored = false;
        foreach (StageHeroInfo heroInfo in received.GetStageHeroInfoList())
            authored |= heroInfo.heroSkin != null;
        foreach (StageMonsterInfo monsterInfo in received.GetStageMonsterInfoList())
            authored |= monsterInfo.monsterSkin != null;

        return authored ? new StageInfoBundle(received) : received;
    }

    /// <summary>
    /// Kill experience is shared out over the stage's monsters (a boss counts five times); the
    /// stage level is that of its strongest monster.
    /// </summary>
    private void InitExpCalculator()
    {
        int monsterValue = 0;
        int stageLevel = 1;
        foreach (StageMonsterInfo entry in bundle.GetStageMonsterInfoList())
        {
            if (!entry.usable || entry.cMonsterInfo == null || entry.count <= 0)
                continue;

            bool boss = entry.cMonsterInfo.classType == Monster.ClassType.Boss;
            monsterValue += entry.count * (boss ? 5 : 1);
            stageLevel = Mathf.Max(stageLevel, entry.level);
        }

        ExpCalculator.InitForStageInfo(monsterValue, stageLevel);
    }

    /// <summary>
    /// One hero per usable entry, in the lane of its lineNumber (0..4) or, when that is not free,
    /// in the first free lane.
    /// </summary>
    private void SpawnHeroes(bool normalMode)
    {
        bool[] takenLanes = new bool[LANE_COUNT];
        int heroCount = 0;

        foreach (StageHeroInfo entry in bundle.GetStageHeroInfoList())
        {
            HeroInfo info = entry.cHeroInfo;
            if (!entry.usable || info == null)
                continue;

            int lane = PickLane(entry.lineNumber, takenLanes);
            if (lane < 0)
                break;

            GameHero gameHero = MakeUnit<GameHero>(info.prefab, true);
            if (gameHero == null)
            {
                Debug.LogError("GameSceneUI: hero " + info.classType + " has no prefab.");
                continue;
            }
            gameHero.name = info.classType.ToString() + "Hero";

            int level = entry.level;
            double exp = 0;
            if (normalMode)
            {
                HeroData heroData = DataBank.GetHeroData(info.classType);
                if (heroData != null)
                {
                    level = heroData.cLevelR;
                    exp = heroData.cExpR;
                }
            }

            Weapon weapon = entry.cWeaponInfo != null ? new Weapon(new EquipmentInfo(entry.cWeaponInfo)) : null;
            Armor armor = entry.cAromorInfo != null ? new Armor(new EquipmentInfo(entry.cAromorInfo)) : null;
            Skill skill = entry.cSkillInfo != null ? new Skill(new SkillInfo(entry.cSkillInfo)) : null;

            gameHero.Setup(new Hero(info, level, exp), lane, weapon, armor, skill);
            PlayManager.SP.RegisterLiveHero(gameHero);

            takenLanes[lane] = true;
            heroCount++;
        }

        PlayManager.SP.cHeroCount = heroCount;
    }

    private static int PickLane(int wanted, bool[] takenLanes)
    {
        if (0 <= wanted && wanted < LANE_COUNT && !takenLanes[wanted])
            return wanted;

        for (int i = 0; i < LANE_COUNT; i++)
        {
            if (!takenLanes[i])
                return i;
        }
        return -1;
    }

    /// <summary>
    /// Monster entry i fills state panel i with entry.count waiting monsters. Equipment and skills
    /// of the Monster class go to every one of them; items for the heroes (other classes, and the
    /// potion) go to one carrier, not the first in the queue, whose item the panel shows.
    /// </summary>
    private void SpawnMonsters()
    {
        MonsterStatePanelGroup group = MonsterStatePanelGroup.SP;
        List<StageMonsterInfo> entries = bundle.GetStageMonsterInfoList();
        int monsterCount = 0;

        for (int i = 0; i < entries.Count && i < group.monsterStatePanelList.Count; i++)
        {
            StageMonsterInfo entry = entries[i];
            MonsterInfo info = entry.cMonsterInfo;
            if (!entry.usable || info == null || entry.count <= 0)
                continue;

            MonsterStatePanel panel = group.monsterStatePanelList[i];
            int carrierIndex = 1 < entry.count ? Random.Range(1, entry.count) : 0;
            GameMonster carrier = null;

            for (int k = 0; k < entry.count; k++)
            {
                GameMonster monster = MakeUnit<GameMonster>(info.prefab, false);
                if (monster == null)
                {
                    Debug.LogError("GameSceneUI: monster " + info.keyword + " has no prefab.");
                    break;
                }
                monster.name = info.keyword + "Monster";

                bool isCarrier = k == carrierIndex;
                Weapon weapon = null;
                Armor armor = null;
                Skill skill = null;
                Posion posion = null;
                if (ForThisMonster(entry.cWeaponInfo, isCarrier))
                    weapon = new Weapon(new EquipmentInfo(entry.cWeaponInfo));
                if (ForThisMonster(entry.cAromorInfo, isCarrier))
                    armor = new Armor(new EquipmentInfo(entry.cAromorInfo));
                if (ForThisMonster(entry.cSkillInfo, isCarrier))
                    skill = new Skill(new SkillInfo(entry.cSkillInfo));
                if (isCarrier && entry.cPosionInfo != null)
                    posion = new Posion(new PosionInfo(entry.cPosionInfo));

                monster.Setup(new Monster(info, entry.level), i, weapon, armor, skill, posion);
                panel.AddMonster(monster);
                monsterCount++;

                if (isCarrier && 0 < monster.GetDropItems().Count)
                    carrier = monster;
            }

            panel.SetProfileImage(info.profileSprite);
            if (carrier != null)
            {
                panel.SetItemMonster(carrier);
                panel.SetItem(carrier.GetDropItems()[0]);
            }

            if (info.classType == Monster.ClassType.Boss && group.cBossMonsterIndex == -1)
                group.cBossMonsterIndex = i;
        }

        PlayManager.SP.cMonsterCount = monsterCount;
    }

    private static bool ForThisMonster(ItemInfo info, bool isCarrier)
    {
        if (info == null)
            return false;

        return isCarrier || info.usableClass == Item.UsableClass.Monster;
    }

    /// <summary>
    /// A copy of the prefab with the unit component (added when the prefab lacks it).
    /// </summary>
    private static T MakeUnit<T>(Object prefab, bool active) where T : GameCharacter
    {
        GameObject source = prefab as GameObject;
        if (source == null && prefab is Component)
            source = ((Component)prefab).gameObject;
        if (source == null)
            return null;

        GameObject unitObject = Instantiate(source);
        unitObject.SetActive(active);

        T unit = unitObject.GetComponent<T>();
        if (unit == null)
            unit = unitObject.AddComponent<T>();
        return unit;
    }

    //------------------------------------------------------------------------------------------
    // Before the battle
    //------------------------------------------------------------------------------------------

    /// <summary>
    /// Cut scenes due before the start popup: the opening reserved for a first launch
    /// (LevelDesign), then, in the normal play mode, the start scene of a chapter at its first stage
    /// when not seen yet.
    /// </summary>
    private void ShowOpening()
    {
        List<EnumClass.EnumCutScene> cutScenes = new List<EnumClass.EnumCutScene>();
        if (TutorialManager.cOpeningCutSceneReserved)
        {
            TutorialManager.cOpeningCutSceneReserved = false;
            cutScenes.Add(EnumClass.EnumCutScene.opening);
        }

        EnumClass.EnumCutScene chapterStart = ChapterCutScene(bundle.stageNumber, false);
        if (IsNormalMode() && chapterStart != EnumClass.EnumCutScene.none && !CutSceneManager.IsCutScenePlayed(chapterStart))
            cutScenes.Add(chapterStart);

        PlayCutScenes(cutScenes, ShowStartPopup);
    }

    /// <summary>
    /// Plays the cut scenes one after the other, marks each as seen, then goes on.
    /// </summary>
    private void PlayCutScenes(List<EnumClass.EnumCutScene> cutScenes, System.Action then)
    {
        if (cutScenes.Count == 0 || PopupManager.instance == null)
        {
            then();
            return;
        }

        EnumClass.EnumCutScene cutScene = cutScenes[0];
        cutScenes.RemoveAt(0);
        PopupManager.instance.OpenCutScene(cutScene, () =>
        {
            PlayCutScenes(cutScenes, then);
        });
    }

    /// <summary>
    /// A chapter is ten stages: its start scene comes with its first stage, its end scene with its
    /// last (the order of EnumCutScene: chapterStart01, chapterEnd01, chapterStart02, ...).
    /// </summary>
    private static EnumClass.EnumCutScene ChapterCutScene(int stageNumber, bool chapterEnd)
    {
        if (stageNumber < 1)
            return EnumClass.EnumCutScene.none;

        int chapter = (stageNumber - 1) / CHAPTER_STAGE_COUNT;
        bool due = chapterEnd ? stageNumber % CHAPTER_STAGE_COUNT == 0 : (stageNumber - 1) % CHAPTER_STAGE_COUNT == 0;
        EnumClass.EnumCutScene cutScene = EnumClass.EnumCutScene.chapterStart01 + chapter * 2 + (chapterEnd ? 1 : 0);
        if (!due || EnumClass.EnumCutScene.chapterEnd10 < cutScene)
            return EnumClass.EnumCutScene.none;

        return cutScene;
    }

    /// <summary>
    /// Stage title, stars of the best score so far, item counts and hearts. The popup is opened
    /// through PopupManager, so its exit button and the back key lead back to the stage map.
    /// </summary>
    private void ShowStartPopup()
    {
        if (PopupManager.instance == null)
            return;

        gameStartPopup = PopupManager.instance.OpenGameStart();
        if (gameStartPopup == null)
            return;

        gameStartPopup.SetTitle(bundle.stageNumber);
        gameStartPopup.SetExitButtonNomal();
        gameStartPopup.UpdateDisplay();
        gameStartPopup.StartBubbleStar(bundle.GetStarCount(BestScore()));
    }

    private double BestScore()
    {
        int index = bundle.stageNumber - 1;
        if (index < 0 || DataBank.stageDatas.Count <= index)
            return 0;

        return DataBank.stageDatas[index].cBestScore;
    }

    /// <summary>
    /// The start button: spends a heart (consumeHeart), tells the server, closes the popup and
    /// starts the battle. Without a heart to spend nothing starts (false): the heart charging popup
    /// opens and the heart panel takes its heart-lack path.
    /// </summary>
    public bool StartPlay(bool consumeHeart)
    {
        if (!prepared || playStarted)
            return false;

        if (consumeHeart && GameManager.instance != null)
        {
            GameManager gameManager = GameManager.instance;
            // The drain starts from the heart still there, so it comes first, for a heart that
            // ConsumeHeart will spend (one, or half with a fixed-term item).
            bool spendable = 1f <= gameManager.HeartCount || (0f < gameManager.HeartCount && gameManager.IsFixedTermItem);
            if (spendable && GameHeartPanel.SP != null)
                GameHeartPanel.SP.ConsumeHeart();

            if (!gameManager.ConsumeHeart())
            {
                PopupManager.instance.OpenHeartCharging2();
                if (GameHeartPanel.SP != null)
                    GameHeartPanel.SP.CheckHeartLack();
                return false;
            }
        }
        playStarted = true;

        if (IsNormalMode() && ServerManager.instance != null)
            ServerManager.instance.GameStageStart(bundle.stageNumber);

        if (gameStartPopup != null)
        {
            PopupManager.instance.ClosePopup(gameStartPopup);
            gameStartPopup = null;
        }

        PlayManager.SP.StartGamePlay();

        if (!TutorialManager.IsTutorialPlayed(TutorialManager.TutorialKind.Summon))
            TutorialManager.ShowTutorial(TutorialManager.TutorialKind.Summon, 0, Vector3.zero);

        // The start popup turned the back key off; during play it asks whether to leave.
        if (GameManager.instance != null)
            GameManager.instance.isBackButtonEnable_ = true;
        return true;
    }

    //------------------------------------------------------------------------------------------
    // During and after the battle
    //------------------------------------------------------------------------------------------

    /// <summary>
    /// Shows the picked-up item's icon and name for itemAcquireShowTime seconds.
    /// </summary>
    public void OpenItemAcquirePopup(Item item)
    {
        if (item == null || itemAcquirePanel == null)
            return;

        if (itemAcquireImage != null)
            itemAcquireImage.sprite = item.cProfileSprite;
        if (itemAcquireText != null)
            itemAcquireText.text = Singleton<DataManager>.instance.GetVaule("name_" + item.keyword);

        itemAcquirePanel.SetActive(true);
        CancelInvoke("HideItemAcquirePopup");
        Invoke("HideItemAcquirePopup", itemAcquireShowTime);
    }

    private void HideItemAcquirePopup()
    {
        if (itemAcquirePanel != null)
            itemAcquirePanel.SetActive(false);
    }

    /// <summary>
    /// After delay seconds: reports the result to the server (normal mode), makes the monsters
    /// stop healing and untouchable after a loss (until a revive), and shows the result window.
    /// </summary>
    public void ReserveShowResultWindow(GameResultPanel.ResultType result, float delay)
    {
        StartCoroutine(ShowResultWindow(result, delay));
    }

    private IEnumerator ShowResultWindow(GameResultPanel.ResultType result, float delay)
    {
        yield return new WaitForSeconds(delay);

        if (result == GameResultPanel.ResultType.Lose && PlayManager.SP != null)
        {
            foreach (GameCharacter character in PlayManager.SP.GetAllLiveMonsterList(false))
            {
                GameMonster monster = character as GameMonster;
                if (monster == null)
                    continue;
                monster.SetRegeonable(false);
                monster.SetTargetable(false);
            }
        }

        if (IsNormalMode() && ServerManager.instance != null)
        {
            int playTime = (int)GameTimer.cTime;
            if (result == GameResultPanel.ResultType.Win)
                ServerManager.instance.CompleteGameStage(GameScorePanel.SP != null ? GameScorePanel.SP.GetScore() : 0, playTime);
            else
                ServerManager.instance.FailGameStage(playTime);
        }

        HideItemAcquirePopup();

        // The last stage of a chapter won for the first time: the chapter's end scene comes first.
        List<EnumClass.EnumCutScene> cutScenes = new List<EnumClass.EnumCutScene>();
        EnumClass.EnumCutScene chapterEnd = ChapterCutScene(bundle.stageNumber, true);
        if (result == GameResultPanel.ResultType.Win && IsNormalMode() && chapterEnd != EnumClass.EnumCutScene.none && !CutSceneManager.IsCutScenePlayed(chapterEnd))
            cutScenes.Add(chapterEnd);

        PlayCutScenes(cutScenes, () => OpenResultPanel(result));
    }

    private void OpenResultPanel(GameResultPanel.ResultType result)
    {
        if (resultPanel == null)
            return;

        resultPanel.gameObject.SetActive(true);
        resultPanel.Show(result);
    }

    public void ReserveHideResultWindow(float delay)
    {
        StartCoroutine(HideResultWindow(delay));
    }

    private IEnumerator HideResultWindow(float delay)
    {
        yield return new WaitForSeconds(delay);

        if (resultPanel != null)
            resultPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Back key: asks whether to leave the stage (the battle waits meanwhile); yes goes back to the
    /// stage map.
    /// </summary>
    public void ShowExitCheckPopup()
    {
        if (PopupManager.instance == null)
            return;

        pausedForExit = false;
        if (playStarted && PlayManager.SP != null && GameTimer.SP != null && !GameTimer.SP.cStopped && !GameTimer.SP.cCountEnd)
        {
            PlayManager.SP.PauseTime();
            pausedForExit = true;
        }

        PopupManager.instance.OpenYesOrNo(LeaveAfterExitCheck, ResumeAfterExitCheck, Singleton<DataManager>.instance.GetVaule(exitCheckMessageKey));
    }

    // A button with an action does not close its popup: the answers close the question.
    private void LeaveAfterExitCheck()
    {
        PopupManager.instance.CloseLastPopup();
        LoadStageScene();
    }

    private void ResumeAfterExitCheck()
    {
        PopupManager.instance.CloseLastPopup();
        if (pausedForExit && PlayManager.SP != null)
            PlayManager.SP.ResumeTime();
        pausedForExit = false;
    }

    //------------------------------------------------------------------------------------------
    // Scene changes
    //------------------------------------------------------------------------------------------

    public void LoadStageScene()
    {
        GameManager.instance.ChangeScene(GameManager.instance.SCENE_NAME_STAGE_SCENE);
    }

    /// <summary>
    /// The same stage again (StageInfoSender still holds it).
    /// </summary>
    public void LoadGameSceneForRetry()
    {
        GameManager.instance.ChangeScene(GameManager.instance.SCENE_NAME_GAME_SCENE);
    }

    /// <summary>
    /// The next stage. After a first clear the stage map shows the player's marker moving on and
    /// then loads it; otherwise it is loaded straight away.
    /// </summary>
    public void LoadGameSceneForClear()
    {
        GameManager gameManager = GameManager.instance;
        if (gameManager.ReservedMovingProfile)
        {
            gameManager.ReservedLoadingNextStage = true;
            gameManager.ChangeScene(gameManager.SCENE_NAME_STAGE_SCENE);
            return;
        }

        StageInitialInfo nextStage = StageInfoList.SP != null ? StageInfoList.SP.GetStageInfo(bundle.stageNumber + 1) : null;
        if (nextStage == null || StageInfoSender.SP == null)
        {
            LoadStageScene();
            return;
        }

        StageInfoSender.SP.SetStageInfoBundle(nextStage.stageInfoBundle);
        gameManager.ChangeScene(gameManager.SCENE_NAME_GAME_SCENE);
    }

    private static bool IsNormalMode()
    {
        ModeManager modeManager = Singleton<ModeManager>.instance;
        return modeManager != null && modeManager.CurrentMode == Mode.Normal;
    }
}
