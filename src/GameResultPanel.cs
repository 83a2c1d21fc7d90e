/*
 * Drives the end-of-stage result screen for up to five hero classes. Initialize must run before
 * Show, because Show reads the stage bundle and the class-to-slot map that InitHeroImages builds.
 * Show then does several things in order: it picks one purchase or ad offer (the propose state),
 * plays the win or lose sound and fills in the texts. It also starts the star and experience
 * animations, saves stage progress and adds the player's best-score row to the ranking list. Once
 * every experience coroutine has finished, the buttons are enabled and rebuilt. Later server
 * callbacks add friends' ranking rows through GetStageInfo and onStageInfo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Parse;
using Server;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameResultPanel : MonoBehaviour
{
    /// <summary>
    /// Offer that can appear beside the result. SetProposeButton uses each value's number as an
    /// index into proposeIcons, so the enum order must match that list. _END means no offer is
    /// shown.
    /// </summary>
    internal enum E_PROPOSE
    {
        _HONOR = 0,
        _STARTER,
        _AD,
        _JUMP,
        _REVIVE,
        _TIMER,
        _END,
    };

    public enum ResultType
    {
        Win = 0,
        Lose,
    };

    /// <summary>
    /// Assigned only in Initialize. Show, the message and button builders and SaveStageData all
    /// read it, so it must be set before any of them run.
    /// </summary>
    private StageInfoBundle stageInfoBundle;

    [SerializeField]
    private GameObject winBg;

    [SerializeField]
    private GameObject winStar;

    [SerializeField]
    private TextMeshProUGUI resultTitleText;

    [SerializeField]
    private TextMeshProUGUI scoreText;

    [SerializeField]
    private TextMeshProUGUI loseMessageText;

    [SerializeField]
    private TextMeshProUGUI devilMessageText;

    [SerializeField]
    private GameObject facebookInterlocked;

    [SerializeField]
    private GameObject facebookInterlockedButton;

    [SerializeField]
    private Transform resultRankingParent;

    [SerializeField]
    private GameObject resultRankingItem;

    [SerializeField]
    private Image starOn1;

    [SerializeField]
    private Image starOn2;

    [SerializeField]
    private Image starOn3;

    /// <summary>
    /// These per-hero UI lists are indexed by slot, meaning the compacted order of the usable
    /// classes. They are not indexed by class number.
    /// </summary>
    [SerializeField]
    private List<Image> heroFaceImageList;

    [SerializeField]
    private List<Image> heroExpFillImageList;

    [SerializeField]
    private List<GameObject> heroLevelUpBgList;

    [SerializeField]
    private List<GameObject> heroLevelUpTextList;

    [SerializeField]
    private List<Image> heroAcquiredImageList;

    [SerializeField]
    private List<TextMeshProUGUI> heroLevelTextList;

    /// <summary>
    /// Unlike the other hero lists, this one is indexed by class number (0 to 4). InitHeroImages
    /// copies entry i into whichever slot class i receives.
    /// </summary>
    [SerializeField]
    private List<Sprite> heroFaceSpriteList;

    /// <summary>
    /// Rows created by AddRankingItem. ClearRankingItems destroys them, and onStageInfo compares
    /// their Name values to avoid adding a second row for the same player.
    /// </summary>
    private List<ResultRankingItem> rankingItemList = new List<ResultRankingItem>();

    [SerializeField]
    private GameObject nextButton;

    [SerializeField]
    private GameObject retryButton;

    [SerializeField]
    private GameObject reviveButton;

    [SerializeField]
    private GameObject jumpButton;

    [SerializeField]
    private GameObject adsButton;

    [SerializeField]
    private GameObject passButton;

    [SerializeField]
    private GameObject proposeButton;

    [SerializeField]
    private Image reviveItemImage;

    [SerializeField]
    private Image jumpItemImage;

    [SerializeField]
    private TextMeshProUGUI reviveItemCount;

    [SerializeField]
    private Sprite reviveIcon;

    [SerializeField]
    private Sprite gemIcon;

    /// <summary>
    /// Entry i is visible only while (int)proposeState equals i. The jump entry must have a child
    /// named "Count" for the gem price text.
    /// </summary>
    [SerializeField]
    private List<GameObject> proposeIcons;

    private ResultType resultType;

    /// <summary>
    /// Indexed by class: 0 warrior, 1 wizard, 2 druid, 3 archer, 4 thief, as Initialize fills it.
    /// </summary>
    private bool[] heroUsables = new bool[5];

    /// <summary>
    /// Maps a class number to its UI slot. A class stays at -1 when it is not usable and so has no
    /// slot.
    /// </summary>
    private int[] heroIndexHash = new int[] { -1, -1, -1, -1, -1 };

    /// <summary>
    /// Starting level per slot, captured by InitHeroImages. BubbleExp reads it as the level to
    /// animate from.
    /// </summary>
    private int[] heroLevelHash = new int[] { 1, 1, 1, 1, 1 };

    /// <summary>
    /// Starting experience per slot. BubbleExp adds the gained experience on top of it.
    /// </summary>
    private double[] heroExpHash = new double[5];

    /// <summary>
    /// Localized level prefix. Level labels are built as prefix + " 7".
    /// </summary>
    private string localizeLevel = string.Empty;

    /// <summary>
    /// Number of usable heroes, counted up by InitHeroImages. RefreshMessages reads it to treat
    /// stages 1 and 2 played with a single hero as a special case.
    /// </summary>
    private int heroCount;

    /// <summary>
    /// When true, TryReviveRetry starts the revive at once without any payment popup and then
    /// clears the flag.
    /// </summary>
    private bool reviveTutorialMode;

    /// <summary>
    /// Red used for a price the player's gem balance does not cover.
    /// </summary>
    private readonly Color fontRed = new Color(239.0f / 255.0f, 61.0f / 255.0f, 61.0f / 255.0f);

    /// <summary>
    /// Chosen once per Show and then read by the message, button and click handlers. _END until
    /// Show runs.
    /// </summary>
    private E_PROPOSE proposeState = E_PROPOSE._END;

    /// <summary>
    /// Static, so the counts are shared by all coroutines and all instances. StartBubbleExp sets
    /// the number of heroes to animate.
    /// </summary>
    private static int liveHeroCount;

    /// <summary>
    /// Each finished BubbleExp coroutine adds one. The coroutine that makes this equal to
    /// liveHeroCount enables and rebuilds the buttons.
    /// </summary>
    private static int heroExpUpCount;

    #region MonoBehaviour

    /// <summary>
    /// Registers the button refresh with the UI manager. OnDestroy removes the same delegate, so
    /// the two calls stay paired.
    /// </summary>
    private void Awake()
    {
        if (Singleton<UIManager>.instance != null)
            Singleton<UIManager>.instance.AddUpdateDisplay(UpdateDisplay);
    }

    private void Start()
    {
        Debug.logger.Log(DTAG.START, "GameResultPanel");
    }

    #endregion MonoBehaviour

    #region Public methods

    /// <summary>
    /// Stores the stage bundle, records which classes are usable and lays out the hero slots. It
    /// must precede Show.
    /// </summary>
    public void Initialize(StageInfoBundle infoBundle)
    {
        stageInfoBundle = infoBundle;

        heroUsables[0] = stageInfoBundle.warriorInfo.usable;
        heroUsables[1] = stageInfoBundle.wizardInfo.usable;
        heroUsables[2] = stageInfoBundle.druidInfo.usable;
        heroUsables[3] = stageInfoBundle.archerInfo.usable;
        heroUsables[4] = stageInfoBundle.thiefInfo.usable;

        // Fetched before InitHeroImages, which writes the level labels.
        localizeLevel = Singleton<DataManager>.instance.GetVaule("character_level");

        InitHeroImages();
    }

    private void OnDestroy()
    {
        if (Singleton<UIManager>.instance != null)
            Singleton<UIManager>.instance.RemoveUpdateDisplay(UpdateDisplay);
    }

    /// <summary>
    /// Called by the UI manager's display broadcast. It rebuilds the buttons only while the panel
    /// is active in the hierarchy.
    /// </summary>
    private void UpdateDisplay()
    {
        if (gameObject.activeInHierarchy)
        {
            RefreshButtons();
        }
    }

    public void Show(ResultType result)
    {
        resultType = result;
        // The offer is chosen before the texts and buttons are built because both read
        // proposeState. Choosing the ad offer marks the ad as shown for this stage, so
        // GetProposeState and SetJumpButton will not offer it again there.
        proposeState = GetProposeState();
        if (proposeState == E_PROPOSE._AD)
            Singleton<GameManager>.instance.SetAdsReviveShowed(stageInfoBundle.stageNumber);
        Singleton<SoundManager>.instance.PauseBGM();
        if (result == ResultType.Lose)
        {
            winBg.SetActive(false);
            winStar.SetActive(false);
            Singleton<SoundManager>.instance.PlaySound(EnumClass.EffectSound.stage_lose, 1f, EnumClass.SoundChannel.System);
        }
        else
        {
            winBg.SetActive(true);
            winStar.SetActive(true);
            Singleton<SoundManager>.instance.PlaySound(EnumClass.EffectSound.stage_win, 1f, EnumClass.SoundChannel.System);
        }

        Debug.Log("result : " + resultType + " / propose : " + proposeState);

        // Order matters here. RefreshScore starts the coroutines that finally enable the buttons,
        // and SaveStageData must update cBestScore before the best-score row below reads it.
        RefreshMessages();
        RefreshHeroImages();
        RefreshScore();
        SaveStageData(result);

        // The subclass is registered before Create. The local Score carries only scoreMax, taken
        // from the saved stage data at index stageNumber - 1.
        ParseObject.RegisterSubclass<Score>();
        var scoreItem = ParseObject.Create<Score>();
        scoreItem.scoreMax = (int)DataBank.GetSatageData(stageInfoBundle.stageNumber - 1).cBestScore;
        ClearRankingItems();
        AddRankingItem(scoreItem);
    }
    
    /// <summary>
    /// Walks classes 0 to 4 and gives each usable class the next free slot. Example: with only
    /// wizard and archer usable, wizard gets slot 0, archer gets slot 1, and heroIndexHash becomes
    /// {-1, 0, -1, 1, -1}.
    /// </summary>
    private void InitHeroImages()
    {
        int imageIndex = 0;
        for (int i = 0; i < 5; i++)
        {
            if (heroUsables[i])
            {
                heroCount++;
                Image image = heroFaceImageList[imageIndex];

                // Copies the face material so that the grayscale value set later in
                // RefreshHeroImages changes only this slot's image.
                if (image.material != null)
                    image.material = new Material(image.material);

                image.sprite = heroFaceSpriteList[i];

                // Level and experience stay 0 unless the mode is Real, which uses saved hero data,
                // or DesignTest, which uses the stage's configured level with experience 0.
                int level = 0;
                double exp = 0;
                if (Singleton<ModeManager>.instance.CurrentMode == ModeManager.PlayMode.Real)
                {
                    HeroData data = DataBank.GetHeroData((Hero.ClassType)i);
                    level = data.cLevelR;
                    exp = data.cExpR;
                }
                else if(Singleton<ModeManager>.instance.CurrentMode == ModeManager.PlayMode.DesignTest)
                {
                    level = stageInfoBundle.GetStageHeroInfoList()[i].level;
                }

                heroExpFillImageList[imageIndex].transform.parent.gameObject.SetActive(true);
                // Fill is experience divided by the experience needed for the next level. For
                // example, 30 out of 120 gives a fill of 0.25.
                heroExpFillImageList[imageIndex].fillAmount = (float)(exp / ExpCalculator.GetMaxExpForNextLevel(level));
                heroLevelTextList[imageIndex].transform.parent.gameObject.SetActive(true);
                heroLevelTextList[imageIndex].text = localizeLevel + string.Format(" {0}", level);
                // Stored by slot index so that BubbleExp can resume from the same level and
                // experience.
                heroLevelHash[imageIndex] = level;
                heroExpHash[imageIndex] = exp;

                heroIndexHash[i] = imageIndex;

                imageIndex += 1;
            }
        }
    }

    /// <summary>
    /// Updates each hero face after the stage. The combined list is both GetLiveHeroList results; a
    /// hero found in the first list gets grayscale 1, and any other hero gets 0. Each entry is cast
    /// to GameHero with a Hero model, and its class must have a slot in heroIndexHash.
    /// </summary>
    private void RefreshHeroImages()
    {
        List<GameCharacter> usableHeroList = PlayManager.SP.GetLiveHeroList(true);
        List<GameCharacter> unusableHeroList = PlayManager.SP.GetLiveHeroList(false);
        List<GameCharacter> heroList = new List<GameCharacter>();
        heroList.AddRange(usableHeroList);
        heroList.AddRange(unusableHeroList);

        for (int i = 0; i < heroList.Count; i++)
        {
            GameHero gameHero = heroList[i] as GameHero;
            Hero hero = gameHero.cModel as Hero;

            Hero.ClassType classType = hero.cClassType;
            int index = heroIndexHash[(int)classType];

            if (usableHeroList.Contains(heroList[i])) //Alive
            {
                heroFaceImageList[index].material.SetFloat("_GrayscaleAmount", 1f);
            }
            else //Dead
            {
                heroFaceImageList[index].material.SetFloat("_GrayscaleAmount", 0f);
            }

            // Shows the acquired item's icon on the hero's slot. In Real mode it also sets the
            // class's new-icon flag, whose icon type is the item type plus one.
            Item acquiredItem = gameHero.acquiredItem;
            if (acquiredItem != null)
            {
                heroAcquiredImageList[index].sprite = acquiredItem.cProfileSprite;
                heroAcquiredImageList[index].gameObject.SetActive(true);

                if (Singleton<ModeManager>.instance.CurrentMode == ModeManager.PlayMode.Real)
                {
                    Singleton<GameManager>.instance.SetNewHero((int)hero.cClassType, (GameManager.EnumHeroNewIconType)(acquiredItem.cItemType + 1), GameManager.EnumNewIcon.newIconOn);
                }
            }
        }
    }

    /// <summary>
    /// Score text and star animation appear only on a win. The experience animation runs on both
    /// results, and it is what finally enables the buttons.
    /// </summary>
    private void RefreshScore()
    {
        if (resultType == ResultType.Win)
        {
            scoreText.gameObject.SetActive(true);
            scoreText.text = GameScorePanel.SP.GetScore().ToString();

            StartBubbleStar();
        }
        else
        {
            scoreText.gameObject.SetActive(false);
        }

        StartBubbleExp();
    }

    /// <summary>
    /// Chooses the title and the devil message key. On stages 1 and 2 with fewer than two usable
    /// heroes: a win uses label24 or label25, and a loss uses a random label from 17 to 20. With no
    /// offer: a win uses 3 to 12 and a loss uses 13 to 22. With an offer: the offer's key from
    /// GetProposeKey. The integer Random.Range excludes its upper bound.
    /// </summary>
    private void RefreshMessages()
    {
        string resultTitle = string.Empty;
        string resultMessage = string.Empty;

        if (resultType == ResultType.Win)
        {
            resultTitle = Singleton<DataManager>.instance.GetVaule("gameresult_title1") + "";

            if (stageInfoBundle.stageNumber <= 2 && heroCount < 2)
            {
                resultMessage = stageInfoBundle.stageNumber.Equals(1) ? "gameresult_label24" : "gameresult_label25";
            }
            else if (proposeState.Equals(E_PROPOSE._END))
            {
                int labelNumber = UnityEngine.Random.Range(3, 13);
                resultMessage = "gameresult_label" + labelNumber;
            }
            else
            {
                resultMessage = GetProposeKey();
            }

            loseMessageText.gameObject.SetActive(false);
        }
        else
        {
            resultTitle = Singleton<DataManager>.instance.GetVaule("gameresult_title2") + "";

            if (stageInfoBundle.stageNumber <= 2 && heroCount < 2)
            {
                int labelNumber = UnityEngine.Random.Range(17, 21);
                resultMessage = "gameresult_label" + labelNumber;
            }
            else if (proposeState.Equals(E_PROPOSE._END))
            {
                int labelNumber = UnityEngine.Random.Range(13, 23);
                resultMessage = "gameresult_label" + labelNumber;
            }
            else
            {
                resultMessage = GetProposeKey();
            }

            loseMessageText.text = Singleton<DataManager>.instance.GetVaule("gameresult_label2") + "";
            loseMessageText.gameObject.SetActive(true);
        }

        // The title string is a format string, so {0} becomes the stage number.
        resultTitleText.text = string.Format(resultTitle, stageInfoBundle.stageNumber);
        devilMessageText.text = Singleton<DataManager>.instance.GetVaule(resultMessage);
    }

    /// <summary>
    /// Shows the stage-fail tutorial once, after a loss only, anchored at the "TutPos" child of the
    /// first experience bar.
    /// </summary>
    private void CheckTutorial()
    {
        if (resultType == ResultType.Lose && !TutorialManager.IsTutorialPlayed(TutorialManager.TutorialKind.StageFail))
            TutorialManager.ShowTutorial(TutorialManager.TutorialKind.StageFail, 0, heroExpFillImageList[0].transform.Find("TutPos").position);
    }

    public void HideButtons()
    {
        nextButton.SetActive(false);
        retryButton.SetActive(false);
        reviveButton.SetActive(false);
        jumpButton.SetActive(false);
        adsButton.SetActive(false);
        passButton.SetActive(false);
        proposeButton.SetActive(false);
    }

    /// <summary>
    /// Covers next, retry, revive, jump and pass. The interactable state of the ads and propose
    /// buttons is left unchanged.
    /// </summary>
    public void SetInteractiveButtons(bool enable)
    {
        nextButton.GetComponent<Button>().interactable = enable;
        retryButton.GetComponent<Button>().interactable = enable;
        reviveButton.GetComponent<Button>().interactable = enable;
        jumpButton.GetComponent<Button>().interactable = enable;
        passButton.GetComponent<Button>().interactable = enable;
    }

    /// <summary>
    /// Starts from all buttons hidden, then shows retry. Next appears only after a win when stage
    /// info exists for the following stage. Revive and pass or ad appear only after a loss, and the
    /// offer button appears last.
    /// </summary>
    private void RefreshButtons()
    {
        HideButtons();

        retryButton.SetActive(true);

        if (resultType.Equals(ResultType.Win) && StageInfoList.SP.isExistInfo(stageInfoBundle.stageNumber + 1))
            nextButton.SetActive(true);

        // After a loss: revive and skip, as their own conditions decide.
        if (resultType.Equals(ResultType.Lose))
        {
            SetReviveButton();
            SetJumpButton();
        }

        SetProposeButton();
    }

    /// <summary>
    /// Sets up the revive button's cost label. With a revive item or the fever-time item, it shows
    /// the revive icon and the count "0" for fever or "1" for an item. Otherwise it shows a gem
    /// price built by the same formula TryReviveRetry uses, so the two must be changed together.
    /// </summary>
    private void SetReviveButton()
    {
        retryButton.SetActive(true);
        reviveButton.SetActive(true);

        // The color is reset to white on every rebuild so that a red left from an earlier
        // unaffordable price does not remain.
        reviveItemCount.color = new Color(1f, 1f, 1f);

        if (0 < Singleton<GameManager>.instance.RevivalCount || Singleton<GameManager>.instance.IsFeverTimeItem)
        {
            reviveItemImage.sprite = reviveIcon;
            reviveItemCount.gameObject.SetActive(true);

            if (Singleton<GameManager>.instance.IsFeverTimeItem)
                reviveItemCount.text = "0";
            else
                reviveItemCount.text = "1";
        }
        else
        {
            // The price is the server's func_revive price if one exists, otherwise the minimum. It
            // is multiplied by the difficulty factor and then doubled once for each revive already
            // bought this play. Example: price 10, factor 1.5 and two revives used gives 10 × 1.5
            // × 4 = 60.
            float gemCount = Singleton<GameManager>.instance.funcReviveMinGem;

            DataFuncItem funcItem = Server.System.inst.funcItems.Find(obj => obj.dataId == EnumClass.PurchaseFunctionRequest.func_revive.ToString());
            if (funcItem != null)
            {
                gemCount = funcItem.price;
            }

            float difficultyPrice = Singleton<ServerManager>.instance.GetPriceValueForDifficulty();
            gemCount *= difficultyPrice;

            gemCount *= Mathf.Pow(2f, PlayManager.SP.cFuncReviveCount);

            reviveItemImage.sprite = gemIcon;
            reviveItemCount.gameObject.SetActive(true);
            // The label shows the price truncated to an integer, but the affordability check below
            // compares the full float value.
            reviveItemCount.text = ((int)gemCount).ToString();

            if (Singleton<GameManager>.instance.GemCount < gemCount)
            {
                reviveItemCount.color = fontRed;
            }
        }
    }

    /// <summary>
    /// Does nothing when there is no offer. Otherwise it shows the offer button, turns on only the
    /// matching icon and sets the localized label. For the jump offer it also writes the gem price
    /// in white, or in red when the balance is short.
    /// </summary>
    private void SetProposeButton()
    {
        if (proposeState.Equals(E_PROPOSE._END))
            return;

        proposeButton.SetActive(true);

        int i;
        bool iconShown;

        for (i = 0; i < proposeIcons.Count; i++)
        {
            iconShown = (proposeState.Equals((E_PROPOSE)i)) ? true : false;

            proposeIcons[i].SetActive(iconShown);
        }

        string localize = string.Empty;
        switch (proposeState)
        {
            case E_PROPOSE._HONOR:
                localize = "advertise_btn_005";
                break;
            case E_PROPOSE._STARTER:
                localize = "advertise_btn_004";
                break;
            case E_PROPOSE._AD:
                localize = "advertise_title_001";
                break;
            case E_PROPOSE._JUMP:
                localize = "gameresult_btn4";
                break;
            case E_PROPOSE._REVIVE:
                localize = "advertise_btn_003";
                break;
            case E_PROPOSE._TIMER:
                localize = "advertise_btn_002";
                break;
        }

        TextMeshProUGUI txt = proposeButton.transform.Find("Text").GetComponent<TextMeshProUGUI>();
        if (txt != null)
        {
            txt.text = Singleton<DataManager>.instance.GetVaule(localize);

            if (proposeState.Equals(E_PROPOSE._JUMP))
            {
                int gemCount = Singleton<GameManager>.instance.GetRevieveGemPrice();

                TextMeshProUGUI countTxt = proposeIcons[(int)proposeState].transform.Find("Count").GetComponent<TextMeshProUGUI>();
                countTxt.text = gemCount.ToString();
                countTxt.color = (Singleton<GameManager>.instance.GemCount >= gemCount) ? Color.white : fontRed;
            }
        }
    }

    /// <summary>
    /// The pass button appears when stageNumber is below the number of saved stage entries.
    /// Otherwise, if the revive ad has not been shown for this stage and ads can be watched, there
    /// is a 30% chance to show the ad button, replace the devil message and mark the ad as shown.
    /// </summary>
    private void SetJumpButton()
    {
        if (stageInfoBundle.stageNumber < DataBank.stageDatas.Count)
        {
            passButton.SetActive(true);
        }
        else if (!Singleton<GameManager>.instance.IsAdsReviveShowed(stageInfoBundle.stageNumber) && Singleton<ServerManager>.instance.cWatchableAds == EnumClass.AdsWatchable.can)
        {
            if(CommonMath.RandomIsUnderProbability(30f))
            {
                adsButton.SetActive(true);
                devilMessageText.text = Singleton<DataManager>.instance.GetVaule("advertise_devil_001");
                Singleton<GameManager>.instance.SetAdsReviveShowed(stageInfoBundle.stageNumber);
            }
        }
        else if(CheckSkipState())
        {
        }
    }

    /// <summary>
    /// Offline, or before the server manager is initialized, it only shows an alert. If the player
    /// is not yet logged in, it starts the Facebook login and hides the button; errorLinkFacebook
    /// shows the button again if linking fails.
    /// </summary>
    public void TouchFacebookButton()
    {
        if (!Singleton<ServerManager>.instance.Initialized() || Application.internetReachability == NetworkReachability.NotReachable)
        {
            Singleton<PopupManager>.instance.OpenMessage(
                Singleton<DataManager>.instance.GetVaule("alert_offline"),
                Singleton<PopupManager>.instance.CloseLastPopup);
            return;
        }

        if (!Singleton<ServerManager>.instance.IsFacebookLoggedIn())
        {
            Singleton<ServerManager>.instance.FacebookLogin();
            facebookInterlockedButton.SetActive(false);
        }
    }

    private void StartBubbleStar()
    {
        StartCoroutine(BubbleStar());
    }

    /// <summary>
    /// Waits 0.3 s, then works out the star count from the thresholds. For example, thresholds 100,
    /// 200 and 300 with a score of 250 give two stars. Each loop pass fills the first star that is
    /// not yet full if it was earned, plays a particle and sound, and waits 0.25 s. The loop stops
    /// at the first star that is unearned or once all three are full.
    /// </summary>
    private IEnumerator BubbleStar()
    {
        yield return new WaitForSeconds(0.3f);

        bool bubbleStarFinished = false;
        int starCount = 0;
        int score = GameScorePanel.SP.GetScore();

        if (stageInfoBundle.star3Value <= score)
        {
            starCount = 3;
        }
        else if (stageInfoBundle.star2Value <= score)
        {
            starCount = 2;
        }
        else if (stageInfoBundle.star1Value <= score)
        {
            starCount = 1;
        }

        while (!bubbleStarFinished)
        {
            Image targetStar = null;

            if (starOn1.fillAmount < 1)
            {
                if (1 <= starCount)
                {
                    targetStar = starOn1;
                }
            }
            else if (starOn2.fillAmount < 1)
            {
                if (2 <= starCount)
                {
                    targetStar = starOn2;
                }
            }
            else if (starOn3.fillAmount < 1 && starCount == 3)
            {
                targetStar = starOn3;
            }


            if(targetStar != null)
            {
                targetStar.fillAmount = 1f;
                Singleton<ParticleManager>.instance.ShowParticle(targetStar.transform.parent.Find("Particle"), Particle.ParticleType.ef_stage_star_get);
                Singleton<SoundManager>.instance.PlaySound(EnumClass.EffectSound.ui_star, 1f, EnumClass.SoundChannel.System);
                yield return new WaitForSeconds(0.25f);
            }
            else
            {
                bubbleStarFinished = true;
            }

            // Yields one frame per pass, including the final pass that ends the loop.
            yield return null;
        }

        yield return new WaitForSeconds(0.2f);
    }

    /// <summary>
    /// Starts one BubbleExp coroutine per hero in the combined live lists. The shared counters are
    /// reset first so that completion is counted only for this batch. With an empty list no
    /// coroutine starts, and nothing on this path enables the buttons.
    /// </summary>
    private void StartBubbleExp()
    {
        List<GameCharacter> usableHeroList = PlayManager.SP.GetLiveHeroList(true);
        List<GameCharacter> unusableHeroList = PlayManager.SP.GetLiveHeroList(false);
        List<GameCharacter> heroList = new List<GameCharacter>();
        heroList.AddRange(usableHeroList);
        heroList.AddRange(unusableHeroList);

        liveHeroCount = heroList.Count;
        heroExpUpCount = 0;

        for (int i = 0; i < heroList.Count; i++)
        {
            Hero hero = heroList[i].cModel as Hero;
            StartCoroutine(BubbleExp(hero));
        }
    }

    /// <summary>
    /// Animates the experience gain on one slot. The bar advances by half a level per second
    /// (Time.deltaTime × 0.5 × maxExp) until the gained amount runs out, so the last frame can
    /// overshoot by up to one step.
    /// </summary>
    private IEnumerator BubbleExp(Hero hero)
    {
        int index = heroIndexHash[(int)hero.cClassType];
        int level = heroLevelHash[index];
        double currentExp = heroExpHash[index];
        double remainExp = hero.cGainExp;
        double maxExp = ExpCalculator.GetMaxExpForNextLevel(level);
        float speed = 0.5f;
        double expRatio = 1.0f / maxExp;
        Image gaugeImage = heroExpFillImageList[index];
        
        Singleton<SoundManager>.instance.PlaySound(EnumClass.EffectSound.stage_gotExp, 1f, EnumClass.SoundChannel.System);

        while (0 < remainExp)
        {
            double expValue = Time.deltaTime * speed * maxExp;
            remainExp -= expValue;
            currentExp += expValue;

            // Handles at most one level-up per frame. Leftover experience carries over: with max
            // 100 and current 103, the level rises and current becomes 3, measured against the
            // next level's maximum.
            if (maxExp <= currentExp)
            {
                level += 1;
                currentExp -= maxExp;

                maxExp = ExpCalculator.GetMaxExpForNextLevel(level);
                expRatio = 1.0f / maxExp;

                heroLevelUpTextList[index].gameObject.SetActive(true);
                heroLevelUpBgList[index].gameObject.SetActive(true);
                heroLevelTextList[index].text = localizeLevel + string.Format(" {0}", level);

                Singleton<ParticleManager>.instance.ShowParticle(heroFaceImageList[index].transform.Find("Particle"), Particle.ParticleType.ef_levelup);
                Singleton<SoundManager>.instance.PlaySound(EnumClass.EffectSound.stage_lvUp, 1f, EnumClass.SoundChannel.System);
            }
            gaugeImage.fillAmount = (float)(expRatio * currentExp);

            yield return null;
        }

        // The coroutine that finishes last waits 0.2 s, then enables and rebuilds the buttons and
        // checks the fail tutorial.
        heroExpUpCount += 1;
        if(liveHeroCount == heroExpUpCount)
        {
            yield return new WaitForSeconds(0.2f);
            SetInteractiveButtons(true);
            RefreshButtons();

            CheckTutorial();
        }
    }

    /// <summary>
    /// Writes progress only in Real mode, using the zero-based entry stageNumber - 1. A first win
    /// marks the stage cleared and reserves a profile move if a next stage exists. Every win raises
    /// the total clear count and keeps the higher score.
    /// </summary>
    public void SaveStageData(ResultType result)
    {
        if(Singleton<ModeManager>.instance.CurrentMode == ModeManager.PlayMode.Real)
        {
            StageData stageData = DataBank.GetSatageData(stageInfoBundle.stageNumber - 1);
            bool next = StageInfoList.SP.isExistInfo(stageInfoBundle.stageNumber + 1);

            if (result == ResultType.Win)
            {
                if (!stageData.cCleared)
                {
                    stageData.cCleared = true;
                    stageData.cFirstClearCount += 1;

                    if (next)
                    {
                        Singleton<GameManager>.instance.ReservedMovingProfile = true;
                    }
                }

                stageData.cTotalClearCount += 1;

                if (stageData.cBestScore < GameScorePanel.SP.GetScore())
                {
                    stageData.cBestScore = GameScorePanel.SP.GetScore();
                }

                if (next)
                {
                    StageData nextStageData = DataBank.GetSatageData(stageInfoBundle.stageNumber);
                }
            }
            else if (result == ResultType.Lose)
            {
                // cFirstClearCount rises on every loss and on the first clear. CheckSkipState
                // reads it as the player's try count for this stage.
                stageData.cFirstClearCount += 1;
            }

            // Saves all stage data after each Real-mode result, win or lose.
            DataBank.SaveStageDatas();
        }
    }

    /// <summary>
    /// Tries a revive by one of three paths, checked in order. The fever-time item gives a free
    /// confirm popup that starts the revive. An owned revive item gives a confirm popup that uses
    /// the item through the server. Otherwise it asks for gems at the same price SetReviveButton
    /// shows.
    /// </summary>
    public void TryReviveRetry()
    {
        if (reviveTutorialMode)
        {
            SetInteractiveButtons(false);
            PlayManager.SP.StartReviveRetry(0.5f);
            GameTutorial.SP.HideTutorial();
            reviveTutorialMode = false;
            return;
        }

        if (Singleton<GameManager>.instance.IsFeverTimeItem)
        {
            System.Action resultAction = () =>
            {
                SetInteractiveButtons(false);
                Singleton<PopupManager>.instance.CloseLastPopup();
                PlayManager.SP.StartReviveRetry(0.5f);
            };

            System.Action cancelAction = () =>
            {
                Singleton<PopupManager>.instance.CloseLastPopup();
            };

            string msg = Singleton<DataManager>.instance.GetVaule("shop_buy_msg_0012");
            string btnText = Singleton<DataManager>.instance.GetVaule("addtime_msg_01_btn");
            Singleton<PopupManager>.instance.OpenFunctionConfirm(resultAction, cancelAction, msg, btnText, 0, EnumClass.ConfirmButtonType.reivive);

        }
        else if (Singleton<GameManager>.instance.RevivalCount >= 1)
        {
            System.Action resultAction = () =>
            {
                SetInteractiveButtons(false);
                Singleton<ServerManager>.instance.UseItem(ItemType.Revive);
                Singleton<PopupManager>.instance.CloseLastPopup();
            };

            System.Action cancelAction = () =>
            {
                Singleton<PopupManager>.instance.CloseLastPopup();
            };

            string detailDesc = string.Format(Singleton<DataManager>.instance.GetVaule("revive_msg_01"), Singleton<DataManager>.instance.GetVaule("name_shop_item_0004"));
            string btnText = Singleton<DataManager>.instance.GetVaule("addtime_msg_01_btn");
            Singleton<PopupManager>.instance.OpenFunctionConfirm(resultAction, cancelAction, detailDesc, btnText, 1, EnumClass.ConfirmButtonType.reivive);
        }
        else
        {
            float gemCount = Singleton<GameManager>.instance.funcReviveMinGem;

            DataFuncItem funcItem = Server.System.inst.funcItems.Find(obj => obj.dataId == EnumClass.PurchaseFunctionRequest.func_revive.ToString());
            if (funcItem != null)
            {
                gemCount = funcItem.price;
            }

            float difficultyPrice = Singleton<ServerManager>.instance.GetPriceValueForDifficulty();
            gemCount *= difficultyPrice;

            gemCount *= Mathf.Pow(2f, PlayManager.SP.cFuncReviveCount);

            // The balance must be strictly greater than the truncated price. A balance exactly
            // equal to the price goes to the shortage popup with a shortfall of 0.
            if ((int)gemCount < Singleton<GameManager>.instance.GemCount)
            {
                System.Action resultAction = () =>
                    {
                        SetInteractiveButtons(false);
                        Singleton<PopupManager>.instance.CloseLastPopup();
                        Singleton<ServerManager>.instance.PurchaseFunction(EnumClass.PurchaseFunctionRequest.func_revive, 1, (int)gemCount);
                    };

                System.Action cancelAction = () =>
                {
                    Singleton<PopupManager>.instance.CloseLastPopup();
                };

                string detailDesc = string.Format(Singleton<DataManager>.instance.GetVaule("revive_msg_02"), (int)gemCount);
                string btnText = Singleton<DataManager>.instance.GetVaule("addtime_msg_01_btn");
                Singleton<PopupManager>.instance.OpenFunctionConfirm(resultAction, cancelAction, detailDesc, btnText, (int)gemCount, EnumClass.ConfirmButtonType.gem);
            }
            else
            {
                Singleton<PopupManager>.instance.OpenGemLack((int)gemCount - Singleton<GameManager>.instance.GemCount, Singleton<DataManager>.instance.GetVaule("revive_msg_03"));
            }
        }
    }

    /// <summary>
    /// The jump price is the server's func_stage_pass price if present, otherwise the minimum. It
    /// is multiplied by the difficulty factor and by log2 of (jumps used + 2). With 0 jumps used
    /// the multiplier is 1, with 2 it is 2, and with 6 it is 3.
    /// </summary>
    public void TryStageJump()
    {
        float gemCount = Singleton<GameManager>.instance.funcJumpMinGem;

        DataFuncItem funcItem = Server.System.inst.funcItems.Find(obj => obj.dataId == EnumClass.PurchaseFunctionRequest.func_stage_pass.ToString());
        if (funcItem != null)
        {
            gemCount = funcItem.price;
        }

        float difficultyPrice = Singleton<ServerManager>.instance.GetPriceValueForDifficulty();
        gemCount *= difficultyPrice;

        gemCount *= Mathf.Log(Singleton<GameManager>.instance.JumpUsedCount + 2, 2f);

        // Uses the same strictly-greater check as revive, so an exact balance also goes to the
        // shortage popup.
        if ((int)gemCount < Singleton<GameManager>.instance.GemCount)
        {
            System.Action resultAction = () =>
            {
                SetInteractiveButtons(false);
                Singleton<PopupManager>.instance.CloseLastPopup();
                Singleton<ServerManager>.instance.PurchaseFunction(EnumClass.PurchaseFunctionRequest.func_stage_pass, 1, (int)gemCount);
            };

            System.Action cancelAction = () =>
            {
                Singleton<PopupManager>.instance.CloseLastPopup();
            };

            string detailDesc = string.Format(Singleton<DataManager>.instance.GetVaule("stagejump_msg_001"), (int)gemCount);
            string btnText = Singleton<DataManager>.instance.GetVaule("addtime_msg_01_btn");
            Singleton<PopupManager>.instance.OpenFunctionConfirm(resultAction, cancelAction, detailDesc, btnText, (int)gemCount, EnumClass.ConfirmButtonType.gem);
        }
        else
        {
            Singleton<PopupManager>.instance.OpenGemLack((int)gemCount - Singleton<GameManager>.instance.GemCount, Singleton<DataManager>.instance.GetVaule("stagejump_msg_002"));
        }
    }

    public void ShowBenefitAdsPopup()
    {
        Singleton<PopupManager>.instance.OpenBenefitADS(EnumClass.BenefitAdsType.revive);
    }

    /// <summary>
    /// Each of the three scene loaders makes the buttons non-interactable before handing off to the
    /// scene UI.
    /// </summary>
    public void LoadStageScene()
    {
        SetInteractiveButtons(false);
        GameSceneUI.SP.LoadStageScene();
    }

    public void LoadRetryStage()
    {
        SetInteractiveButtons(false);
        GameSceneUI.SP.LoadGameSceneForRetry();
    }

    public void LoadNextStage()
    {
        SetInteractiveButtons(false);
        GameSceneUI.SP.LoadGameSceneForClear();
    }

    /// <summary>
    /// Creates a row that carries only a player name. The prefab is reparented first and then has
    /// its scale and local position reset.
    /// </summary>
    private void AddRankingItem(string text)
    {
        Transform itemTransform = UnityEngine.Object.Instantiate(resultRankingItem).transform;
        itemTransform.SetParent(resultRankingParent);
        itemTransform.localScale = Vector3.one;
        itemTransform.localPosition = Vector3.zero;

        ResultRankingItem item = itemTransform.GetComponent<ResultRankingItem>();
        item.Name = text;
        rankingItemList.Add(item);
    }

    /// <summary>
    /// Same as the name version, except the row is filled from a Score. Show uses it for the
    /// player's own best score, and onStageInfo for friends' scores.
    /// </summary>
    private void AddRankingItem(Score score)
    {
        Transform itemTransform = UnityEngine.Object.Instantiate(resultRankingItem).transform;
        itemTransform.SetParent(resultRankingParent);
        itemTransform.localScale = Vector3.one;
        itemTransform.localPosition = Vector3.zero;

        ResultRankingItem item = itemTransform.GetComponent<ResultRankingItem>();
        item.SetScoreInfo(score);
        rankingItemList.Add(item);
    }

    /// <summary>
    /// The null check skips rows that Unity has already destroyed. The list is cleared so that Name
    /// lookups see only fresh rows.
    /// </summary>
    private void ClearRankingItems()
    {
        foreach (ResultRankingItem item in rankingItemList)
        {
            if (item != null)
                Destroy(item.gameObject);
        }
        rankingItemList.Clear();
    }

    #endregion Public methods

    #region Server callbacks

    /// <summary>
    /// Link callback. It starts a coroutine that finishes the Facebook link and then requests
    /// rankings.
    /// </summary>
    public void onLinkFacebook()
    {
        StartCoroutine(LinkCheck());
    }

    /// <summary>
    /// Waits one frame and then for any data sync to end, and shows the connecting image until a
    /// Facebook login exists. After one more frame it hides the image and the Facebook prompt and
    /// requests the stage rankings. If login never completes, the image stays visible.
    /// </summary>
    private IEnumerator LinkCheck()
    {
        yield return null;
        while (Singleton<ServerManager>.instance.SyncingDatas)
            yield return null;

        Singleton<UIManager>.instance.ShowConnentImage();

        while (Singleton<ServerManager>.instance.IsFacebookLoggedIn() == false)
        {
            yield return null;
        }

        yield return null;     

        Singleton<UIManager>.instance.HideConnectImage();
        facebookInterlocked.SetActive(false);
        GetStageInfo();
    }

    public void errorLinkFacebook(object data)
    {
        facebookInterlockedButton.SetActive(true);
    }

    public void onStageComplete()
    {
        GetStageInfo();
    }

    public void errorStageComplete(object data)
    {
        Debug.Log("errorStageComplete");
        GetStageInfo();
    }

    public void FailGameStage(int time)
    {
        Debug.Log("from failGameStage");
        GetStageInfo();
    }

    public void onStageFail(int time)
    {
        Debug.Log("from onStageFail");
        GetStageInfo();
    }

    public void errorStageFail(object data)
    {
        GetStageInfo();
    }

    /// <summary>
    /// Asks the server for this stage's rankings only when logged in to Facebook. Otherwise nothing
    /// is requested.
    /// </summary>
    private void GetStageInfo()
    {
        Debug.Log("GetStageInfo");
        if (Singleton<ServerManager>.instance.IsFacebookLoggedIn())
        {
            Singleton<ServerManager>.instance.GetStageInfo(stageInfoBundle.stageNumber);
        }
    }

    /// <summary>
    /// Ends the server wait before anything else, even when no score list arrived. It adds a row
    /// for each score with a positive scoreMax whose player name does not already appear in the
    /// ranking rows.
    /// </summary>
    public void onStageInfo(Server.Response.StageInfo info)
    {
        Singleton<ServerManager>.instance.EndWaitingServer();

        List<Score> scoreList = info.scores;

        if (scoreList == null)
            return;

        Debug.Log("onStageInfo / ScoreList Count " + scoreList.Count);
        Debug.Log("GetDDDFriendsList : " + Singleton<ServerManager>.instance.GetDDDFriendsList().Count);

        for(int i=0; i < scoreList.Count; i++ )
        {
            var scoreObject = scoreList[i];
            if (rankingItemList.Find(item => item.Name == scoreObject.player.name) == null && 0 < scoreObject.scoreMax)
            {
                AddRankingItem(scoreList[i]);
            }
        }
    }

    /// <summary>
    /// Picks the offer, checking conditions in order because some of them roll random numbers or
    /// change state. On a win: honor, then starter, otherwise none. On a loss: honor, starter,
    /// revive (switched to the ad offer when the ad is unshown and watchable), jump, and otherwise
    /// a 1 to 10 roll where 4 to 10 (70%) gives revive and 1 to 3 gives timer.
    /// </summary>
    private E_PROPOSE GetProposeState()
    {
        E_PROPOSE result = E_PROPOSE._END;

        if(resultType.Equals(ResultType.Win))
        {
            if (CheckHonorState())
                result = E_PROPOSE._HONOR;
            else if (CheckStarterState())
                result = E_PROPOSE._STARTER;
            else
                result = E_PROPOSE._END;
        }
        else if (CheckHonorState())
            result = E_PROPOSE._HONOR;
        else if (CheckStarterState())
            result = E_PROPOSE._STARTER;
        else if (CheckReviveState())
        {
            result = E_PROPOSE._REVIVE;
            if (!Singleton<GameManager>.instance.IsAdsReviveShowed(stageInfoBundle.stageNumber) && Singleton<ServerManager>.instance.cWatchableAds == EnumClass.AdsWatchable.can)
            {
                result = E_PROPOSE._AD;
            }
        }
        else if(CheckSkipState())
        {
            result = E_PROPOSE._JUMP;
        }
        else
        {
            int roll = UnityEngine.Random.Range(1, 11);

            if (roll > 3)
                result = E_PROPOSE._REVIVE;
            else
                result = E_PROPOSE._TIMER;
        }

        return result;
    }

    /// <summary>
    /// True when buyCount is a positive multiple of 3, such as 3, 6 or 9. In that case it also
    /// calls SetBuyCount(true), so each call has a side effect and is evaluated at most once per
    /// choice.
    /// </summary>
    private bool CheckHonorState()
    {
        bool condition = false;
        int result = Singleton<GameManager>.instance.buyCount;

        Debug.Log("CheckHonorState : " + result);

        if (result % 3 == 0 && result > 0)
        {
            Singleton<GameManager>.instance.SetBuyCount(true);

            condition = true;
        }
        else
            condition = false;

        return condition;
    }

    /// <summary>
    /// A 50% roll (Random.Range(0, 2) returns 0 or 1) that succeeds only when the number of saved
    /// stage entries minus one is 30 or less.
    /// </summary>
    private bool CheckStarterState()
    {
        int condition = UnityEngine.Random.Range(0, 2);

        Debug.Log("CheckStarterState : " + condition + " / " + (DataBank.stageDatas.Count - 1));

        return (condition.Equals(0) && (DataBank.stageDatas.Count - 1) <= 30) ? true : false;
    }

    /// <summary>
    /// Compares the heroes' total maximum HP with the monsters' remaining HP. The monster total is
    /// the panel's remaining total plus the current HP of each monster from
    /// GetAllLiveMonsterList(false). Example: heroes 500 + 300 = 800 against monsters 600 gives
    /// true; a tie also gives true.
    /// </summary>
    private bool CheckReviveState()
    {
        bool condition = false;

        List<GameCharacter> heros = PlayManager.SP.GetLiveHeroList(true);
        List<GameCharacter> monsters = PlayManager.SP.GetAllLiveMonsterList(false);

        float hpOfHeros = 0;
        float hpOfMonsters = MonsterStatePanelGroup.SP.GetRemainMonstersTotalHp();

        for (int i = 0; i < heros.Count; i++)
        {
            hpOfHeros += heros[i].cHpGauge.cMaxHP;
        }

        for (int i = 0; i < monsters.Count; i++)
        {
            hpOfMonsters += monsters[i].cHpGauge.cCurHP;
        }

        if (hpOfMonsters <= hpOfHeros)
        {
            condition = true;
        }

        Debug.Log("CheckReviveState : " + condition);

        return condition;
    }

    /// <summary>
    /// Needs at least 5 tries, and the count is only read in Real mode, so other modes always give
    /// false. Chance: average 0 gives 10%; fewer tries than average gives 0%; up to twice the
    /// average gives tries / (2 × average) × 60 + 20, for example 6 tries against an average of 5
    /// gives 56%; more gives 80%. The result is scaled by the difficulty factor, then rolled.
    /// </summary>
    private bool CheckSkipState()
    {
        bool condition = false;

        int tryCount = 0;
        if (Singleton<ModeManager>.instance.CurrentMode == ModeManager.PlayMode.Real)
        {
            tryCount = DataBank.GetSatageData(stageInfoBundle.stageNumber - 1).cFirstClearCount;
        }

        if (5 <= tryCount)
        {
            float avarageTryCount = Singleton<ServerManager>.instance.GetAverageTryOfCurrentStage();

            float percent = 0f;

            if (avarageTryCount == 0)
                percent = 10f;
            else if (tryCount < avarageTryCount)
                percent = 0f;
            else if (avarageTryCount <= tryCount && tryCount < avarageTryCount * 2)
                percent = ((((float)tryCount) / (avarageTryCount * 2f)) * 60f) + 20f;
            else
                percent = 80f;

            percent *= Singleton<ServerManager>.instance.GetDifficultyFactor();

            if (CommonMath.RandomIsUnderProbability(percent))
                condition = true;
        }

        Debug.Log("CheckSkipState : " + condition);

        return condition;
    }

    /// <summary>
    /// Maps the offer to a devil message key. The jump offer uses a random lose label from 13 to
    /// 22, and _END returns an empty string.
    /// </summary>
    private string GetProposeKey()
    {
        string msg = string.Empty;

        switch(proposeState)
        {
            case E_PROPOSE._HONOR:
                msg = "advertise_devil_005";
                break;
            case E_PROPOSE._STARTER:
                msg = "advertise_devil_004";
                break;
            case E_PROPOSE._AD:
                msg = "advertise_devil_001";
                break;
            case E_PROPOSE._JUMP:

                int labelNumber = UnityEngine.Random.Range(13, 23);

                msg = "gameresult_label" + labelNumber;
            break;
            case E_PROPOSE._REVIVE:
                msg = "advertise_devil_003";
                break;
            case E_PROPOSE._TIMER:
                msg = "advertise_devil_002";
                break;
        }

        return msg;
    }

    /// <summary>
    /// Routes the offer click. Honor and starter open the store's package tab, the ad offer opens
    /// the revive ad popup, jump runs the gem purchase flow, and revive and timer open the item
    /// tab.
    /// </summary>
    public void OnClickPropose()
    {
        Debug.Log("OnClickPropose : " + proposeState);

        if (proposeState.Equals(E_PROPOSE._END))
            return;

        switch (proposeState)
        {
            case E_PROPOSE._HONOR:
            case E_PROPOSE._STARTER:
                Singleton<PopupManager>.instance.OpenStore(PopupStore.EnumInitTabButton.package);
                break;
            case E_PROPOSE._AD:
                ShowBenefitAdsPopup();
                break;
            case E_PROPOSE._JUMP:
                TryStageJump();
                break;
            case E_PROPOSE._REVIVE:
            case E_PROPOSE._TIMER:
                Singleton<PopupManager>.instance.OpenStore(PopupStore.EnumInitTabButton.item);
                break;
        }
    }

    #endregion Server callbacks
}
