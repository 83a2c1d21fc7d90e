/*
 * Keeps the player's lasting game state (sound and language settings, hearts, gems, revival and
 * timer counts, item end times, review prompts and new-icon flags) in fields, and property setters
 * write each change to PlayerPrefs. Awake loads this state, and writes a default back for any key
 * that is missing. Update runs the clocks: it refills hearts one at a time as the heart timer
 * passes, and counts down the fever-time and fixed-term end ticks, setting them to 0 when they
 * lapse. Scene changes subscribe SceneLoaded for a single call, which starts music, tells
 * UIManager the scene and fades in. Mail and new-icon methods compare current values with saved
 * ones to decide which badges to show, and the back key opens a quit prompt or closes the top
 * popup, depending on the scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Derives from Singleton&lt;GameManager&gt;, and other code reaches it as
/// Singleton&lt;GameManager&gt;.instance, as Update and GetRevieveGemPrice do here.
/// </summary>
public class GameManager : Singleton<GameManager>
{
    public readonly string SCENE_NAME_TITLE_SCENE = "Title";
    public readonly string SCENE_NAME_STAGE_SCENE = "StageScene";
    public readonly string SCENE_NAME_GAME_SCENE = "GameScene";
    public readonly string SCENE_NAME_STRESS_SCENE = "StressScene";
    public readonly string SCENE_NAME_LEVEL_DISIGN_SCENE = "LevelDesign";

    /// <summary>
    /// Hearts are a float because a fixed-term item makes a play cost half a heart.
    /// HEART_TIMER_VALUE is passed to AddMinutes, so each heart takes that many minutes to refill.
    /// </summary>
    public readonly float HEART_COUNT_MAX = 5;
    public readonly float HEART_TIMER_VALUE = 10;
	/// <summary>
	/// These three hold durations, not moments: each is built from a tick difference counted from
	/// tick 0 and is reset to new DateTime(0) when its clock ends. Update writes them every frame.
	/// </summary>
	public DateTime heartRemainingTime_ = new DateTime(0);
	public DateTime fixedTermRemainingTime_ = new DateTime(0);					// 고정 기간 남은 시간 (특수 아이템 중에서 -> fixedTerm_ 값)
	public DateTime feverTimeRemainingTime_ = new DateTime(0);					// 시간 정지 (특수 아이템 중에서 -> feverTime_ 값)

    /// <summary>
    /// PlayerPrefs keys. Each persisted property writes under its key in its setter, and
    /// InitSettings or InitItmes reads it back.
    /// </summary>
    readonly string KEY_SFX = "SFX";
    readonly string KEY_BGM = "BGM";
    readonly string KEY_LANGUAGE = "LANGUAGE";
    readonly string KEY_FINALLY_SELECTED_STAGE = "FINALLY_SELECTED_STAGE";

	readonly string KEY_HEART_COUNT = "HEART_COUNT";
	readonly string KEY_HEART_TIMER = "HEART_TIME";
	readonly string KEY_GEM = "GEM";
	readonly string KEY_REVIVAL = "REVIVAL";
    readonly string KEY_TIMER = "TIMER";
	readonly string KEY_FIXEDTERM = "FIXEDTERM";			// 고정 기간 알림용
	readonly string KEY_FEVEVTIME = "FEVEVTIME";			// 시간 정지 알림용
    readonly string KEY_JUMP_USED_COUNT = "JUMP_USED_COUNT";
    readonly string KEY_NEXT_SHOW_REVIEW_STAGE = "NEXT_SHOW_REVIEW_STAGE";
    readonly string KEY_REVIEW_OK = "REVIEW_OK";
    
    /// <summary>
    /// The hero and monster keys hold JSON dictionaries. The achievement key is a prefix with the
    /// enum name appended. The others hold a single count, string or flag name.
    /// </summary>
    readonly string KEY_NEW_ICON_HEART = "NEW_ICON_HEART";                  // 하트 알림 - 상점
    readonly string KEY_NEW_ICON_REWARD = "NEW_ICON_REWARD";                // 보상 알림 - 상점
    readonly string KEY_NEW_ICON_NOTICE = "NEW_ICON_ALERT";                 // 공지사항 알림 - 게임 시작
    readonly string KEY_NEW_ICON_HERO = "NEW_ICON_HERO";                    // 신규 영웅 알림 - 게임 메뉴 (개선)
    readonly string KEY_NEW_ICON_MONSTER = "NEW_ICON_MONSTER";              // 신규 몬스터 알림 - 게임 시작
    readonly string KEY_NEW_ICON_ACHIEVEMENT = "NEW_ICON_ACHIEVEMENT";      // 신규 도전과제 알림 - 게임 메뉴 (개선)
    readonly string KEY_NEW_ICON_REPLAY = "NEW_ICON_REPLAY";                // 새로운 몬스터가 생겼을 경우 알림 - 게임 시작

    public enum EnumNewIconType
    {
        heart,
        reward,
        notice,
        hero,
        monster,
        achievement,
        replay,
    }

    /// <summary>
    /// The name of a value becomes part of a hero badge key, so renaming a value orphans badges
    /// already saved under the old name.
    /// </summary>
    public enum EnumHeroNewIconType
    {
        hero,
        skill,
        weapon,
        armor,
    }

    public enum EnumAchievementNewIconType
    {
        challenge,
        progress,
    }

    /// <summary>
    /// Stored by name through ToString, so the saved strings are "newIconOn" and "newIconOff".
    /// </summary>
    public enum EnumNewIcon
    {
        newIconOn,
        newIconOff,
    }

    EnumClass.EnumLanguage language_;
    public int buyCount {
        get{ return _buyCount; }
    }
    bool isSFX_ = true;
    bool isBGM_ = true;
    float heartCount_;
    /// <summary>
    /// The tick at which the next heart arrives. It is 0 while hearts are full, and it is kept as a
    /// string in PlayerPrefs because there is no long setter.
    /// </summary>
    long heartTimer_;
    int gemCount_;
    int revivalCount_;
    int timerCount_;
    long fixedTerm_;				// 고정 기간 종료 시각 (Ticks) / 0이면 고정 기간 끝
	long feverTime_;				// 시간 정지 종료 시각 (Ticks) / 0이면 시간 정지 끝
    int currentGameFinallySelectedStage_ = -1;
    /// <summary>
    /// Held in memory only: its setter writes nothing to PlayerPrefs, and it starts at -1 on every
    /// launch.
    /// </summary>
    int finallySelectedStage_ = -1;

    public int FinallySelectedStage
    {
        get { return finallySelectedStage_; }
        set { finallySelectedStage_ = value; }
    }

    int _buyCount;

    public bool isBackButtonEnable_ = true;

    /// <summary>
    /// The setter stores "True" or "False" through bool.ToString, and InitSettings reads it back
    /// with Convert.ToBoolean.
    /// </summary>
    public bool IsSFX
    {
        get
        {
            return isSFX_;
        }
        set
        {
            isSFX_ = value;
            PlayerPrefs.SetString(KEY_SFX, isSFX_.ToString());
        }
    }

    public bool IsBGM
    {
        get
        {
            return isBGM_;
        }
        set
        {
            isBGM_ = value;
            PlayerPrefs.SetString(KEY_BGM, isBGM_.ToString());
        }
    }

    /// <summary>
    /// Stored as the enum name, and InitSettings turns it back with Enum.Parse, which throws if the
    /// saved string is not a name in EnumLanguage.
    /// </summary>
    public EnumClass.EnumLanguage Language
    {
        get
        {
            return language_;
        }
        set
        {
            language_ = value;
            PlayerPrefs.SetString(KEY_LANGUAGE, language_.ToString());
        }
    }

	/// <summary>
	/// The setter clamps only from above: setting 6 stores 5, while a negative value would be
	/// stored as it is.
	/// </summary>
	public float HeartCount
	{
		get
		{
			return heartCount_;
		}
		set
		{
			heartCount_ = Mathf.Min(value, HEART_COUNT_MAX);
			PlayerPrefs.SetFloat(KEY_HEART_COUNT, heartCount_);
		}
	}

	public bool IsHeartCountMax
	{
		get
		{
			return (heartCount_ >= HEART_COUNT_MAX);
		}
	}

    public long HeartTimer
    {
        get
        {
            return heartTimer_;
        }
        set
        {
            heartTimer_ = value;
            PlayerPrefs.SetString(KEY_HEART_TIMER, heartTimer_.ToString());
        }
    }

	/// <summary>
	/// Only this setter and SetBuyCount call PlayerPrefs.Save at once; the other setters only set
	/// the value.
	/// </summary>
	public int GemCount
	{
		get
		{
			return gemCount_;
		}
		set
		{
			gemCount_ = value;
			PlayerPrefs.SetInt(KEY_GEM, gemCount_);
			PlayerPrefs.Save();
		}
	}

	public int RevivalCount
	{
		get
		{
			return revivalCount_;
		}
		set
		{
			revivalCount_ = value;
			PlayerPrefs.SetInt(KEY_REVIVAL, revivalCount_);
		}
	}

    public int TimerCount
    {
        get
        {
            return timerCount_;
        }
        set
        {
            timerCount_ = value;
            PlayerPrefs.SetInt(KEY_TIMER, timerCount_);
        }
    }

	public long FixedTerm													// 고정 기간 확인
	{
		get
		{
		return fixedTerm_;
		}
		set
		{
		fixedTerm_ = value;
		PlayerPrefs.SetString(KEY_FIXEDTERM, fixedTerm_.ToString());				// 고정 기간 값 저장
		}
	}

	/// <summary>
	/// Stays true until Update sees that the end tick has passed and sets FixedTerm back to 0.
	/// </summary>
	public bool IsFixedTermItem
	{
		get
		{
			return (FixedTerm > 0);													// fixedTerm_ 값이 0보다는 큰 값
		}

	}

	/// <summary>
	/// The DateTime is read as a duration counted from tick 0, as PlayTest builds it with new
	/// DateTime(0).AddSeconds(10).
	/// </summary>
	public void AddFixedTermItem(System.DateTime time)
	{
		AddFixedTermItem(time.Ticks);
	}

	/// <summary>
	/// With no term running, the end becomes now plus the duration; with one running, the existing
	/// end moves later by the duration. Example: 10 minutes left, add 10 minutes, and 20 minutes
	/// are left.
	/// </summary>
	public void AddFixedTermItem(long ticks) {										// 고정 기간 추가 계산
		if (FixedTerm == 0) {
			FixedTerm = DateTime.Now.AddTicks(ticks).Ticks;
		} else {
			FixedTerm += ticks;
		}
	}

	public long FeverTime																// 시간 정지 기간 확인
	{
		get
		{
			return feverTime_;
		}
		set
		{
			feverTime_ = value;
			PlayerPrefs.SetString(KEY_FEVEVTIME, feverTime_.ToString());				// 시간 정지 기간 값 저장
		}
	}

	public bool IsFeverTimeItem
	{
		get
		{
			return (FeverTime > 0);													// FeverTime 값이 0보다는 큰 값
		}
	}

	/// <summary>
	/// Adds the same ticks to the fixed term as well. Example: fixed term 30 minutes left, add 10
	/// minutes of fever: FeverTime becomes now+10, FixedTerm becomes now+40, and Update keeps
	/// showing 30 fixed-term minutes during the fever.
	/// </summary>
	public void AddFeverTimeItem(long ticks) {										// 시간 정지 기간 추가 계산
		if (FeverTime == 0) {
			FeverTime = DateTime.Now.AddTicks(ticks).Ticks;
		} else {
			FeverTime += ticks;
		}
		AddFixedTermItem(ticks);
	}

    public int JumpUsedCount
    {
        get
        {
            return jumpUsedCount_;
        }
        set
        {
            jumpUsedCount_ = value;
            PlayerPrefs.SetInt(KEY_JUMP_USED_COUNT, jumpUsedCount_);
        }
    }

    /// <summary>
    /// Reading it for the first time writes "False", so the key always exists after the first read.
    /// </summary>
    public bool IsRivewOk
    {
        get
        {
            if (!PlayerPrefs.HasKey(KEY_REVIEW_OK))
            {
                PlayerPrefs.SetString(KEY_REVIEW_OK, false.ToString());
            }
            return Convert.ToBoolean(PlayerPrefs.GetString(KEY_REVIEW_OK));
        }
        set
        {
            PlayerPrefs.SetString(KEY_REVIEW_OK, value.ToString());
        }
    }

    /// <summary>
    /// On the first read it stores and returns 10, and after that it returns whatever was last set.
    /// </summary>
    public int NextShowReviewStage
    {
        get
        {
            if (!PlayerPrefs.HasKey(KEY_NEXT_SHOW_REVIEW_STAGE))
            {
                PlayerPrefs.SetInt(KEY_NEXT_SHOW_REVIEW_STAGE, 10);
            }
            return PlayerPrefs.GetInt(KEY_NEXT_SHOW_REVIEW_STAGE);
        }
        set
        {
            PlayerPrefs.SetInt(KEY_NEXT_SHOW_REVIEW_STAGE, value);
        }
    }

    /// <summary>
    /// Flags held in memory only, with no PlayerPrefs backing, so they reset to false on each
    /// launch.
    /// </summary>
    bool reservedMovingProfile_ = false;
    public bool ReservedMovingProfile
    {
        get { return reservedMovingProfile_; }
        set { reservedMovingProfile_ = value; }
    }

    bool reservedLoadingNextStage_ = false;
    public bool ReservedLoadingNextStage
    {
        get { return reservedLoadingNextStage_; }
        set { reservedLoadingNextStage_ = value; }
    }

    string currentScene_;
    public string CurrentScene
    {
        get
        {
            return currentScene_;
        }
    }

    string beforeScene_;

    #region Main

	/// <summary>
	/// The launch scene name goes into both fields before anything loads, so SceneLoaded's title
	/// check starts from the scene the app opened in.
	/// </summary>
	void Awake()
	{
        currentScene_ = SceneManager.GetActiveScene().name;
		beforeScene_ = currentScene_;

		InitSettings();
		// InitItmes ends in CalcHeart, which can call AddTimerHeart, and that uses SoundManager
		// and UIManager; both must already be reachable while this Awake runs.
		InitItmes();

        // New Icon
        if (PlayerPrefs.HasKey(KEY_NEW_ICON_HERO))
        {
            // The badge dictionaries are null until these lines run, so SetNewHero, IsNewMonster
            // and the rest must not be called before Awake.
            heroNewIconContainer_ = JsonManager.JsonDeserialize<Dictionary<string, EnumNewIcon>>(PlayerPrefs.GetString(KEY_NEW_ICON_HERO));
        }
        else
        {
            heroNewIconContainer_ = new Dictionary<string, EnumNewIcon>();
        }

        if (PlayerPrefs.HasKey(KEY_NEW_ICON_MONSTER))
        {
            monsterNewIconContainer_ = JsonManager.JsonDeserialize<Dictionary<string, EnumNewIcon>>(PlayerPrefs.GetString(KEY_NEW_ICON_MONSTER));
        }
        else
        {
            monsterNewIconContainer_ = new Dictionary<string, EnumNewIcon>();
        }

        DataBank.LoadGameDatas();

        // Caps rendering at 30 frames per second and keeps the screen from dimming while the app
        // is open.
        Application.targetFrameRate = 30;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

    void Start()
    {
        Debug.logger.Log(DTAG.START, "GameManager");

        // PlayerPrefs.GetInt returns 0 when the key is missing, so the first launch starts with a
        // count of 0.
        _buyCount = PlayerPrefs.GetInt("buyCount");
    }

    #endregion

    #region Settings

    /// <summary>
    /// For each setting, a missing key gets the field's current default written through its setter,
    /// and an existing key is read straight into the field without writing.
    /// </summary>
    void InitSettings()
    {
        if (!PlayerPrefs.HasKey(KEY_SFX))
        {
            IsSFX = isSFX_;
        }
        else
        {
            isSFX_ = Convert.ToBoolean(PlayerPrefs.GetString(KEY_SFX));
        }

        if (!PlayerPrefs.HasKey(KEY_BGM))
        {
            IsBGM = isBGM_;
        }
        else
        {
            isBGM_ = Convert.ToBoolean(PlayerPrefs.GetString(KEY_BGM));
        }

        if (!PlayerPrefs.HasKey(KEY_LANGUAGE))
        {
            Language = GetDefaultLanguage();
        }
        else
        {
            language_ = (EnumClass.EnumLanguage)Enum.Parse(typeof(EnumClass.EnumLanguage), PlayerPrefs.GetString(KEY_LANGUAGE));
        }
    }

    /// <summary>
    /// Maps the device language to a game language. The three switches act as one: Chinese gives
    /// chinese, for example, and any language not listed, such as Dutch, falls to english.
    /// </summary>
    EnumClass.EnumLanguage GetDefaultLanguage()
    {
        SystemLanguage systemLanguage = Application.systemLanguage;

        switch (systemLanguage)
        {
            case SystemLanguage.Spanish:
                {
                    return EnumClass.EnumLanguage.spanish;
                }
            case SystemLanguage.Italian:
                {
                    return EnumClass.EnumLanguage.italian;
                }
            case SystemLanguage.Portuguese:
                {
                    return EnumClass.EnumLanguage.portuguess;
                }
            case SystemLanguage.Turkish:
                {
                    return EnumClass.EnumLanguage.turkish;
                }
            case SystemLanguage.Russian:
                {
                    return EnumClass.EnumLanguage.russian;
                }
            case SystemLanguage.Indonesian:
                {
                    return EnumClass.EnumLanguage.indonesian;
                }
            case SystemLanguage.Japanese:
                {
                    return EnumClass.EnumLanguage.japanese;
                }
            case SystemLanguage.Korean:
                {
                    return EnumClass.EnumLanguage.korean;
                }
            case SystemLanguage.Vietnamese:
                {
                    return EnumClass.EnumLanguage.vietnamese;
                }
            case SystemLanguage.Thai:
                {
                    return EnumClass.EnumLanguage.thai;
                }
        }

        switch (systemLanguage)
        {
            case SystemLanguage.French:
                {
                    return EnumClass.EnumLanguage.french;
                }
            case SystemLanguage.German:
                {
                    return EnumClass.EnumLanguage.german;
                }
        }

        switch (systemLanguage)
        {
            case SystemLanguage.English:
                {
                    return EnumClass.EnumLanguage.english;
                }
            case SystemLanguage.Arabic:
                {
                    return EnumClass.EnumLanguage.arabic;
                }
            case SystemLanguage.Chinese:
                {
                    return EnumClass.EnumLanguage.chinese;
                }
            default:
                {
                    return EnumClass.EnumLanguage.english;
                }
        }
    }

    #endregion

    #region Items

    /// <summary>
    /// Same pattern as InitSettings for every item value. A loaded heart count above the maximum is
    /// cut back to it in the field only; the lower copy is not saved.
    /// </summary>
    void InitItmes()
	{
		if (!PlayerPrefs.HasKey(KEY_HEART_COUNT))
		{
            HeartCount = HEART_COUNT_MAX;
		}
		else
		{
            heartCount_ = PlayerPrefs.GetFloat(KEY_HEART_COUNT);

            if (HEART_COUNT_MAX < heartCount_)
            {
                heartCount_ = HEART_COUNT_MAX;
            }
		}

        if (!PlayerPrefs.HasKey(KEY_HEART_TIMER))
        {
            HeartTimer = 0;
        }
        else
        {
            heartTimer_ = Convert.ToInt64(PlayerPrefs.GetString(KEY_HEART_TIMER));
        }

        if (!PlayerPrefs.HasKey(KEY_GEM))
        {
            GemCount = 0;
        }
        else
        {
            gemCount_ = PlayerPrefs.GetInt(KEY_GEM);
        }

        if (!PlayerPrefs.HasKey(KEY_REVIVAL))
        {
            RevivalCount = 0;
        }
        else
        {
            revivalCount_ = PlayerPrefs.GetInt(KEY_REVIVAL);
        }

        if (!PlayerPrefs.HasKey(KEY_TIMER))
        {
            TimerCount = 0;
        }
        else
        {
            timerCount_ = PlayerPrefs.GetInt(KEY_TIMER);
        }

		if (!PlayerPrefs.HasKey(KEY_FIXEDTERM))
		{
			FixedTerm = 0;
		}
		else
		{
			fixedTerm_ = Convert.ToInt64(PlayerPrefs.GetString(KEY_FIXEDTERM));
		}
        
		if (!PlayerPrefs.HasKey(KEY_FEVEVTIME))
		{
			FeverTime = 0;
		}
		else
		{
			feverTime_ = Convert.ToInt64(PlayerPrefs.GetString(KEY_FEVEVTIME));
		}
        
        if (!PlayerPrefs.HasKey(KEY_JUMP_USED_COUNT))
        {
            JumpUsedCount = 0;
        }
        else
        {
            jumpUsedCount_ = PlayerPrefs.GetInt(KEY_JUMP_USED_COUNT);
        }

        // Runs after the heart timer is loaded, so hearts earned while the app was closed are
        // added at startup.
        CalcHeart();
	}

    /// <summary>
    /// Catches up on missed refills. Each pass where the timer is in the past adds a heart and
    /// moves the timer HEART_TIMER_VALUE minutes on from its old value, not from now. Example: 2
    /// hearts, timer 25 minutes ago: this gives 3 at -15, then 4 at -5, then 5 full. A timer of 0
    /// below the maximum counts as long past, so the loop fills to the maximum.
    /// </summary>
    void CalcHeart()
    {
        while (HeartCount < HEART_COUNT_MAX)
        {
            if (HeartTimer - DateTime.Now.Ticks < 0)
            {
                AddTimerHeart();
            }
            else
            {
                break;
            }
        }
    }

    /// <summary>
    /// Adds one heart. While still below the maximum it moves the timer by one refill period and
    /// plays the heart sound; on reaching the maximum it clears the timer and the remaining time
    /// with no sound. The display is refreshed in both cases.
    /// </summary>
    public void AddTimerHeart()
    {
        HeartCount = Mathf.Min(HeartCount + 1, HEART_COUNT_MAX);

        if (HeartCount < HEART_COUNT_MAX)
        {
            DateTime heartTimer = new DateTime(HeartTimer);
            HeartTimer = heartTimer.AddMinutes(HEART_TIMER_VALUE).Ticks;

            Singleton<SoundManager>.instance.PlaySound(EnumClass.EffectSound.ui_heart, 1f, EnumClass.SoundChannel.System);
        }
        else
        {
            HeartTimer = 0;
            heartRemainingTime_ = new DateTime(0);
        }

        Singleton<UIManager>.instance.UpdateDisplay();
    }

	/// <summary>
	/// Returns false and changes nothing when hearts are already full. Otherwise the count can go
	/// past the maximum, and the setter clamps it. Example: 4 plus 3 stores 5, and the timer is
	/// cleared.
	/// </summary>
	public bool AddHeart(int count)
	{
		if (HeartCount < HEART_COUNT_MAX)
		{
			HeartCount += count;

			if (HeartCount >= HEART_COUNT_MAX)
			{
                HeartTimer = 0;
				heartRemainingTime_ = new DateTime(0);
			}
			else
			{
				Singleton<SoundManager>.instance.PlaySound(EnumClass.EffectSound.ui_heart, 1f, EnumClass.SoundChannel.System);
			}

			// UI 갱신
			Singleton<UIManager>.instance.UpdateDisplay();

			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Spends what one play costs: a heart, half a heart with a fixed-term item, nothing in fever
	/// time. With too few hearts (as GameHeartPanel judges a lack) nothing is spent and it returns
	/// false. Dropping below the maximum starts the heart timer. No redraw: the battle's heart
	/// panel drains the spent heart itself (GameHeartPanel.ConsumeHeart).
	/// </summary>
	public bool ConsumeHeart()
	{
        // Half a heart is enough only with a fixed-term item: 0.5 hearts with the item spends 0.5
        // and leaves 0, while 0.5 without it returns false.
        if (HeartCount <= 0f || (HeartCount < 1f && !IsFixedTermItem))
            return false;

        // During fever time nothing is spent, but the timer check below still runs.
        if (!IsFeverTimeItem)
            HeartCount -= IsFixedTermItem ? 0.5f : 1f;

        // The timer starts from now only when none is running, so spending while a refill is
        // counting down leaves that refill's end where it was.
        if (HeartCount < HEART_COUNT_MAX && HeartTimer == 0)
            HeartTimer = DateTime.Now.AddMinutes(HEART_TIMER_VALUE).Ticks;
        return true;
	}

    #endregion

    #region Change Scene

    public void ChangeSceneForTitle()
    {
        Debug.logger.Log(DTAG.FUNC, "GameManager => ChangeSceneForTitle");

        StartLoadGameScene();
    }

    /// <summary>
    /// The handler is added before the load starts so it sees the new scene's sceneLoaded event,
    /// and SceneLoaded removes it again.
    /// </summary>
    void StartLoadGameScene()
    {
        SceneManager.sceneLoaded += SceneLoaded;

        StartCoroutine(AsyncLoadGameScene());
    }

    /// <summary>
    /// Waits 0.2 seconds, then loads the level scene with activation held. Each frame it adds half
    /// the load progress to the loading bar until the bar reaches 0.09. Example: bar 0, progress
    /// 0.1, and the bar goes to 0.05. Yielding a bool just waits one frame.
    /// </summary>
    IEnumerator AsyncLoadGameScene()
    {        
        yield return new WaitForSeconds(0.2f);

        // With allowSceneActivation false, Unity holds the load's progress at 0.9 until activation
        // is allowed.
        AsyncOperation async = SceneManager.LoadSceneAsync(SCENE_NAME_LEVEL_DISIGN_SCENE);
        async.allowSceneActivation = false;

        float syncScale = 0.5f;
        while (Singleton<UIManager>.instance.GetLoadingProgress() < 0.09f)
        {
            float progress = Singleton<UIManager>.instance.GetLoadingProgress() + (async.progress * syncScale);

            if (1f < progress)
            {
                progress = 1f;
            }

            Singleton<UIManager>.instance.SetLoadingProgress(progress);

            yield return async.isDone;
        }
        Singleton<UIManager>.instance.SetLoadingProgress(1f);

        // The scene name is set before activation, so SceneLoaded reads the new scene's name.
        currentScene_ = SCENE_NAME_LEVEL_DISIGN_SCENE;
        async.allowSceneActivation = true;
    }

    /// <summary>
    /// Subscribes first, then fades out; the load itself happens in FadeOutComplete once the fade
    /// ends. KVHistory is cleared at once, without waiting for the fade.
    /// </summary>
    public void ChangeScene(string sceneName)
    {
        SceneManager.sceneLoaded += SceneLoaded;

        Singleton<UIManager>.instance.FadeStart(UIManager.EnumFadeType.fadeOut, () => FadeOutComplete(sceneName));

        Singleton<DataManager>.instance.KVHistory = string.Empty;
    }

    void FadeOutComplete(string sceneName)
    {
        // Uses currentScene_ to exit the old scene's UI before the field is changed to the new
        // name, then closes every popup before loading.
        Singleton<UIManager>.instance.ExitScene(currentScene_);
        Singleton<PopupManager>.instance.CloseAllPopup();
        
        currentScene_ = sceneName;

        SceneManager.LoadScene(sceneName);
    }

    /// <summary>
    /// Removes itself so that each subscription handles a single load. Coming from the title into
    /// the stage or level scene, it fades out, hides the loading screen and fades in; every other
    /// change just fades in.
    /// </summary>
    void SceneLoaded(Scene scene, LoadSceneMode sceneMode)
    {
        Debug.logger.Log(DTAG.FUNC, "GameManager => SceneLoaded : " + scene.name + " / " + sceneMode);

        SceneManager.sceneLoaded -= SceneLoaded;

        if (beforeScene_.Equals(SCENE_NAME_TITLE_SCENE))
        {
            if (currentScene_.Equals(SCENE_NAME_STAGE_SCENE) || 
                currentScene_.Equals(SCENE_NAME_LEVEL_DISIGN_SCENE))
            {
                Singleton<SoundManager>.instance.LoadSceneBGM(currentScene_, true);

                Singleton<UIManager>.instance.LoadScene(currentScene_);
                Singleton<UIManager>.instance.FadeStart(UIManager.EnumFadeType.fadeOut, () => {
                    Singleton<UIManager>.instance.SetActiveLoading(false);
                    Singleton<UIManager>.instance.FadeStart(UIManager.EnumFadeType.fadeIn);
                });
            }
            else
            {
                Singleton<SoundManager>.instance.LoadSceneBGM(currentScene_, true);

                Singleton<UIManager>.instance.LoadScene(currentScene_);
                Singleton<UIManager>.instance.FadeStart(UIManager.EnumFadeType.fadeIn);
            }
        }
        else
        {
            Singleton<SoundManager>.instance.LoadSceneBGM(currentScene_, true);

            Singleton<UIManager>.instance.LoadScene(currentScene_);
            Singleton<UIManager>.instance.FadeStart(UIManager.EnumFadeType.fadeIn);
        }

        if (currentScene_.Equals(SCENE_NAME_STAGE_SCENE))
        {
            // Only the stage scene changes the UI camera's orthographic size; other scenes keep
            // whatever size it had.
            Singleton<UIManager>.instance.UIRootComponent.UICamera.orthographicSize = 1f;
        }

        // Updated last, so the next load compares against the scene that just loaded.
        beforeScene_ = currentScene_;
    }

    #endregion

    #region Mail

    /// <summary>
    /// Multicast: invoking it runs every added handler, and the returned bool is ignored by
    /// ReceivedMail.
    /// </summary>
    Func<bool> receivedMailAction_;
    int currentHeartMailCount_ = 0;
    int currentRewardMailCount_ = 0;

    public int CurrentHeartMailCount
    {
        get { return currentHeartMailCount_; }
        set { currentHeartMailCount_ = value; }
    }

    public int CurrentRewardMailCount
    {
        get { return currentRewardMailCount_; }
        set { currentRewardMailCount_ = value; }
    }

    string currentNoticeCreationTime_ = string.Empty;
    public string CurrentNoticeCreationTime
    {
        get { return currentNoticeCreationTime_; }
        set { currentNoticeCreationTime_ = value; }
    }

    public void AddReceivedMailAction(Func<bool> action)
    {
        receivedMailAction_ += action;
    }

    public void RemoveReceivedMailAction(Func<bool> action)
    {
        receivedMailAction_ -= action;
    }

    /// <summary>
    /// Stores the count or creation time for the mail type, then notifies handlers. A type outside
    /// the three cases changes nothing but still triggers the notification.
    /// </summary>
    public void ReceivedMail(EnumClass.EnumMailType type, int count, string creationTime)
    {
        switch (type)
        {
            case EnumClass.EnumMailType.heart:
                {
                    CurrentHeartMailCount = count;
                }
                break;

            case EnumClass.EnumMailType.reward:
                {
                    CurrentRewardMailCount = count;
                }
                break;

            case EnumClass.EnumMailType.notice:
                {
                    CurrentNoticeCreationTime = creationTime;
                }
                break;
        }

        if (null != receivedMailAction_)
        {
            receivedMailAction_();
        }
    }

    /// <summary>
    /// Records the heart mail count the player has now seen, which IsNewHeartMail compares against,
    /// and refreshes the badges.
    /// </summary>
    public void SetHeartMailCount(int heartMailCount)
    {
        PlayerPrefs.SetInt(KEY_NEW_ICON_HEART, heartMailCount);

        Singleton<UIManager>.instance.UpdateNewIcon();
    }

    /// <summary>
    /// New when the count differs in either direction from the saved one: saved 3 and now 2 also
    /// gives true. With nothing saved, any count above 0 is new.
    /// </summary>
    public bool IsNewHeartMail(int heartMailCount)
    {
        if (PlayerPrefs.HasKey(KEY_NEW_ICON_HEART))
        {
            if (PlayerPrefs.GetInt(KEY_NEW_ICON_HEART) != heartMailCount)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            if (heartMailCount > 0)
            {
                return true;
            }
        }

        return false;
    }

    public void SetRewardMailCount(int rewardMailCount)
    {
        PlayerPrefs.SetInt(KEY_NEW_ICON_REWARD, rewardMailCount);

        Singleton<UIManager>.instance.UpdateNewIcon();
    }

    /// <summary>
    /// As IsNewHeartMail, against the count last saved by SetRewardMailCount.
    /// </summary>
    public bool IsNewRewardMail(int rewardMailCount)
    {
        if (PlayerPrefs.HasKey(KEY_NEW_ICON_REWARD))
        {
            return PlayerPrefs.GetInt(KEY_NEW_ICON_REWARD) != rewardMailCount;
        }

        return rewardMailCount > 0;
    }

    public void SetNoticeMailCreationTime(string creationTime)
    {
        PlayerPrefs.SetString(KEY_NEW_ICON_NOTICE, creationTime);

        Singleton<UIManager>.instance.UpdateNewIcon();
    }

    /// <summary>
    /// Compares creation-time strings exactly. With nothing saved, any non-empty time counts as
    /// new.
    /// </summary>
    public bool IsNewNoticeMail(string creationTime)
    {
        if (PlayerPrefs.HasKey(KEY_NEW_ICON_NOTICE))
        {
            if (!PlayerPrefs.GetString(KEY_NEW_ICON_NOTICE).Equals(creationTime))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            if(!string.IsNullOrEmpty(creationTime))
            {
                return true;
            }
        }

        return false;
    }

    #endregion

    #region New Icon

    /// <summary>
    /// Hero keys join the index and type name: hero 0 with skill gives "0skill". Monster keys are
    /// the index alone. Each Set call writes the whole dictionary back as JSON.
    /// </summary>
    Dictionary<string, EnumNewIcon> heroNewIconContainer_;
    Dictionary<string, EnumNewIcon> monsterNewIconContainer_;

	/// <summary>
	/// Passing newIconOff clears a badge, but the entry stays in the dictionary and in the saved
	/// JSON.
	/// </summary>
	public void SetNewHero(int heroIndex, EnumHeroNewIconType heroNewIconType, EnumNewIcon newIcon = EnumNewIcon.newIconOn)
    {
        string id = heroIndex.ToString() + heroNewIconType.ToString();

        if (heroNewIconContainer_.ContainsKey(id))
        {
            heroNewIconContainer_[id] = newIcon;
        }
        else
        {
            heroNewIconContainer_.Add(id, newIcon);
        }

        string json = JsonManager.JsonSerialize(heroNewIconContainer_);
        PlayerPrefs.SetString(KEY_NEW_ICON_HERO, json);

        Singleton<UIManager>.instance.UpdateNewIcon();
    }

    public bool IsNewHero(int heroIndex, EnumHeroNewIconType heroNewIconType)
    {
        string id = heroIndex.ToString() + heroNewIconType.ToString();

        if (heroNewIconContainer_.ContainsKey(id) && 
            heroNewIconContainer_[id] == EnumNewIcon.newIconOn)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// True if any hero entry of any type is still on.
    /// </summary>
    public bool IsNewHero()
    {
        foreach (var item in heroNewIconContainer_)
        {
            if (item.Value == EnumNewIcon.newIconOn)
            {
                return true;
            }
        }

        return false;
    }

    public void SetNewMonster(int monsterIndex, EnumNewIcon newIcon = EnumNewIcon.newIconOn)
    {
        string id = monsterIndex.ToString();

        if (monsterNewIconContainer_.ContainsKey(id))
        {
            monsterNewIconContainer_[id] = newIcon;
        }
        else
        {
            monsterNewIconContainer_.Add(id, newIcon);
        }

        string json = JsonManager.JsonSerialize(monsterNewIconContainer_);
        PlayerPrefs.SetString(KEY_NEW_ICON_MONSTER, json);

        Singleton<UIManager>.instance.UpdateNewIcon();
    }

    public bool IsNewMonster(int monsterIndex)
    {
        string id = monsterIndex.ToString();

        if (monsterNewIconContainer_.ContainsKey(id) &&
            monsterNewIconContainer_[id] == EnumNewIcon.newIconOn)
        {

            return true;
        }

        return false;
    }

    public bool IsNewMonster()
    {
        foreach (var item in monsterNewIconContainer_)
        {
            if (item.Value == EnumNewIcon.newIconOn)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The key is the prefix plus the type name, for example "NEW_ICON_ACHIEVEMENTchallenge", and
    /// the value is the EnumNewIcon name.
    /// </summary>
    public void SetNewAchievement(EnumAchievementNewIconType achievementNewIconType, EnumNewIcon newIcon = EnumNewIcon.newIconOn)
    {
        PlayerPrefs.SetString(KEY_NEW_ICON_ACHIEVEMENT + achievementNewIconType.ToString(), newIcon.ToString());

        Singleton<UIManager>.instance.UpdateNewIcon();
    }

    /// <summary>
    /// A missing key or the saved string "newIconOff" both give false.
    /// </summary>
    public bool IsNewAchievement(EnumAchievementNewIconType achievementNewIconType)
    {
        if (PlayerPrefs.HasKey(KEY_NEW_ICON_ACHIEVEMENT + achievementNewIconType.ToString()))
        {
            if (PlayerPrefs.GetString(KEY_NEW_ICON_ACHIEVEMENT + achievementNewIconType.ToString()).Equals(EnumNewIcon.newIconOn.ToString()))
            {
                return true;
            }
        }

        return false;
    }

    public void SetNewReplay(EnumNewIcon newIcon = EnumNewIcon.newIconOn)
    {
        PlayerPrefs.SetString(KEY_NEW_ICON_REPLAY, newIcon.ToString());

        Singleton<UIManager>.instance.UpdateNewIcon();
    }

    public bool IsNewReplay()
    {
        if (PlayerPrefs.HasKey(KEY_NEW_ICON_REPLAY))
        {
            if (PlayerPrefs.GetString(KEY_NEW_ICON_REPLAY).Equals(EnumNewIcon.newIconOn.ToString()))
            {
                return true;
            }
        }

        return false;
    }

    #endregion

    #region Player Prefs

    public readonly string ADS_REVIVE_SHOWED = "ADS_REVIVE_SHOWED";

    /// <summary>
    /// One key per stage: stage 12 uses "ADS_REVIVE_SHOWED12". Once set it is never cleared here.
    /// </summary>
    public void SetAdsReviveShowed(int stageNumber)
    {
        PlayerPrefs.SetInt(ADS_REVIVE_SHOWED + stageNumber, 1);
    }

    public bool IsAdsReviveShowed(int stageNumber)
    {
        if (PlayerPrefs.HasKey(ADS_REVIVE_SHOWED + stageNumber))
        {
            if (PlayerPrefs.GetInt(ADS_REVIVE_SHOWED + stageNumber) == 1)
            {
                return true;
            }
        }

        return false;
    }

    #endregion

    #region Alert

    /// <summary>
    /// Reports no new mail at all unless ServerManager says it is connecting, whatever the saved
    /// counts are.
    /// </summary>
    public bool IsNewMail()
    {
        if (Singleton<ServerManager>.instance.IsConnecting())
        {
            if (IsNewHeartMail(CurrentHeartMailCount) ||
                    IsNewRewardMail(CurrentRewardMailCount) ||
                    IsNewNoticeMail(CurrentNoticeCreationTime))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Combines every menu badge: any hero or monster entry that is on, either achievement flag, or
    /// the replay flag.
    /// </summary>
    public bool IsNewMenu()
    {
        if (IsNewHero() ||
            IsNewMonster() ||
           IsNewAchievement(EnumAchievementNewIconType.challenge) ||
           IsNewAchievement(EnumAchievementNewIconType.progress) ||
           IsNewReplay())
        {
            return true;
        }

        return false;
    }

	#endregion

	#region Update

    GameObject appQuitPopup_;

	void Update()
    {
        // Android 스마트폰 취소 버튼
        if (isBackButtonEnable_ && Input.GetKeyDown(KeyCode.Escape))
        {
            // Stage scene: with no popup open and no quit popup recorded, the back key opens the
            // quit prompt. Otherwise the top popup closes only if ExitButton, LeftButton and
            // OneButton all return false; they are called in that order, stopping at the first
            // true.
            if (Singleton<GameManager>.instance.CurrentScene.Equals(Singleton<GameManager>.instance.SCENE_NAME_STAGE_SCENE))
            {
                if (null == appQuitPopup_ &&
                    0 == Singleton<PopupManager>.instance.PopupCount)
                {
                    appQuitPopup_ = Singleton<PopupManager>.instance.OpenApplicationQuit(() => ExitGame());
                }
                else
                {
                    GameObject popup = Singleton<PopupManager>.instance.LastPopup;
                    if (!popup.GetComponentInChildren<PopupNormal>().ExitButton() &&
                        !popup.GetComponentInChildren<PopupNormal>().LeftButton() &&
                        !popup.GetComponentInChildren<PopupNormal>().OneButton())
                    {
                        Singleton<PopupManager>.instance.CloseLastPopup();
                    }
                }
            }
            else if (Singleton<GameManager>.instance.CurrentScene.Equals(Singleton<GameManager>.instance.SCENE_NAME_GAME_SCENE))
            {
                // Game scene: with no popups open it asks whether to leave. A cut-scene popup at
                // index 0 opens the quit prompt, and any other cut scene asks whether to leave.
                if (0 == Singleton<PopupManager>.instance.PopupCount)
                {
                    GameSceneUI.SP.ShowExitCheckPopup();
                }
                else
                {
                    GameObject popup = Singleton<PopupManager>.instance.LastPopup;

                    if (popup.name.Equals("PopupCutScene"))
                    {
                        EnumClass.EnumCutScene type = (EnumClass.EnumCutScene)popup.GetComponentInChildren<PopupCutScene>().CutSceneIndex;
                        if (0 == (int)type)
                        {
                            appQuitPopup_ = Singleton<PopupManager>.instance.OpenApplicationQuit(() => ExitGame());
                        }
                        else
                        {
                            GameSceneUI.SP.ShowExitCheckPopup();
                        }
                    }
                    else if (!popup.GetComponentInChildren<PopupNormal>().ExitButton() &&
                        !popup.GetComponentInChildren<PopupNormal>().LeftButton() &&
                        !popup.GetComponentInChildren<PopupNormal>().OneButton())
                    {
                        Singleton<PopupManager>.instance.CloseLastPopup();
                    }
                }
            }
        }
		// 하트
		if (HeartCount < HEART_COUNT_MAX)
		{
			// While below the maximum, the time left is stored as a DateTime from tick 0: a timer
			// 3 minutes ahead gives 3 minutes. Once the timer passes, one heart is added in that
			// frame.
			long times = HeartTimer - DateTime.Now.Ticks;
			if (times > 0)
			{
				heartRemainingTime_ = new DateTime(times);
			}
			else
			{
				// 하트 추가 함수
				// 1. 갯수 추가
				// 2. 5개가 넘으면 갯수는 5개로 고정하고 타이머는 삭제
				// 3. 5개 미만이면 타이머 시간추가
				AddTimerHeart();
			}

		}

		// 시간 정지
		if (FeverTime > 0)
		{
			// A single now is shared by both calculations, so fever and fixed-term times are
			// measured from the same moment.
			long now = DateTime.Now.Ticks;
			long times = FeverTime - now;

			if (times > 0)
			{
				// 시간 정지 남은 시간
				feverTimeRemainingTime_ = new DateTime(times);

				// 고정 기간은 시간 정지 남은 시간을 뺀 값
				if (FixedTerm > 0)
				{
					// Example: fever ends in 4 minutes and the fixed term in 30, so 26 minutes are
					// shown. A result of 0 or less ends the fixed term.
					times = FixedTerm - now - times;						// 나머지 보여줌
					if (times > 0)
					{
						fixedTermRemainingTime_ = new DateTime(times);		// 고정 기간 남은 시간
					}
					else
					{
						// 고정 기간 끝
						fixedTermRemainingTime_ = new DateTime(0);
						FixedTerm = 0;										// FixedTerm 은 0
					}
				}
			}
			else
			{
				feverTimeRemainingTime_ = new DateTime(0);					// 시간 정지 남은 시간 초기화
				// The fixed term is not counted in this frame; from the next frame on, the else-if
				// branch handles it.
				FeverTime = 0;												// 시간 정지 끝냄
			}
		}
		else if (FixedTerm > 0)
		{
			// 고정 기간
			long times = FixedTerm - DateTime.Now.Ticks;

			// Same countdown as the fever time: the remaining ticks are shown while positive, and
			// the end tick is cleared once it passes.
			if (times > 0)
			{
				fixedTermRemainingTime_ = new DateTime(times);				// 고정 기간 남은 시간
			}
			else
			{
				// 고정 기간 끝
				fixedTermRemainingTime_ = new DateTime(0);					// 고정 기간 남은 시간 초기화
				FixedTerm = 0;												// fixedTerm_ 값을 0으로 고정
			}
		}
    }

    /// <summary>
    /// Increments the count, or zeroes it when isReset is true, then saves at once under
    /// "buyCount", the same key Start reads.
    /// </summary>
    public void SetBuyCount(bool isReset = false)
    {
        if (isReset)
            _buyCount = 0;
        else
            _buyCount += 1;

        PlayerPrefs.SetInt("buyCount", _buyCount);
        PlayerPrefs.Save();

        Debug.Log("SetBuyCount : " + _buyCount);
    }

    /// <summary>
    /// Gem prices used when the server gives none; GetRevieveGemPrice starts from the jump price.
    /// </summary>
    public readonly int funcTimeMinGem = 200;
    public readonly int funcReviveMinGem = 200;
    public readonly int funcJumpMinGem = 400;

    /// <summary>
    /// Loaded in InitItmes and saved by the JumpUsedCount setter.
    /// </summary>
    int jumpUsedCount_ = 0;

    /// <summary>
    /// Base price is funcJumpMinGem, replaced by the server price of func_stage_pass when that item
    /// is found, times the difficulty multiplier, times log2(uses + 2). Example: 400, multiplier 1:
    /// 0 uses gives 400, 1 use gives 633 (fraction dropped by the int cast), 2 uses give 800.
    /// </summary>
    public int GetRevieveGemPrice()
    {

        float price = Singleton<GameManager>.instance.funcJumpMinGem;
        Server.DataFuncItem item =
        Server.System.inst.funcItems.Find(obj => obj.dataId == (EnumClass.PurchaseFunctionRequest.func_stage_pass).ToString());

        if (item != null)
        {
            price = item.price;
        }

        float multPrice = Singleton<ServerManager>.instance.GetPriceValueForDifficulty();
        price *= multPrice;
        price *= Mathf.Log(Singleton<GameManager>.instance.JumpUsedCount + 2, 2);

        return (int)price;
    }

    #endregion

    /// <summary>
    /// Passed as the quit prompt's callback. Application.Quit has no effect in the Unity editor.
    /// </summary>
    void ExitGame()
    {
        Debug.Log("ExitGame");
        Application.Quit();
    }
    
    public bool visibleDummy = true;

    /// <summary>
    /// Keyboard shortcuts: F adds a 10-second fixed term, and G adds 10 seconds of fever, which
    /// also extends the fixed term. H turns on hero, achievement and monster badges, and the digits
    /// 1 to 9 show each tutorial kind at (0, 0.5, 0).
    /// </summary>
    void PlayTest()
    {
		// 고정 기간 테스트
		if (Input.GetKeyDown(KeyCode.F))
		{
			// new DateTime(0).AddSeconds(10) is a 10-second duration, 100,000,000 ticks, as
			// AddFixedTermItem expects.
			DateTime time = new DateTime(0);
			AddFixedTermItem(time.AddSeconds(10.0));
		}

        if (Input.GetKeyDown(KeyCode.G))
        {
			// 시간 정지 기간
			DateTime time = new DateTime(0);
			AddFeverTimeItem(time.AddSeconds(10.0).Ticks);
        }

        if (Input.GetKeyDown(KeyCode.H))
        {
            // UI 테스트

            SetNewHero(0, EnumHeroNewIconType.hero);
			SetNewAchievement(EnumAchievementNewIconType.challenge);
            SetNewAchievement(EnumAchievementNewIconType.progress);

            SetNewMonster(1);
            SetNewMonster(2);
        }

		// ### 튜토리얼 테스트 단축키 ###
		if (Input.GetKeyDown(KeyCode.Alpha1))
		{
			Debug.Log("TutorialManager.TutorialKind.Summon");
			TutorialManager.ShowTutorial(TutorialManager.TutorialKind.Summon, 0, Vector3.zero + new Vector3(0, 0.5f, 0));
		}

		if (Input.GetKeyDown(KeyCode.Alpha2))
		{
			Debug.Log("TutorialManager.TutorialKind.TimeOut");
			TutorialManager.ShowTutorial(TutorialManager.TutorialKind.TimeOut, 0, Vector3.zero + new Vector3(0, 0.5f, 0));
		}

		if (Input.GetKeyDown(KeyCode.Alpha3))
		{
			Debug.Log("TutorialManager.TutorialKind.Posion");
			TutorialManager.ShowTutorial(TutorialManager.TutorialKind.Posion, 0, Vector3.zero + new Vector3(0, 0.5f, 0));
		}

		if (Input.GetKeyDown(KeyCode.Alpha4))
		{
			Debug.Log("TutorialManager.TutorialKind.Equip");
			TutorialManager.ShowTutorial(TutorialManager.TutorialKind.Equip, 0, Vector3.zero + new Vector3(0, 0.5f, 0));
		}

		if (Input.GetKeyDown(KeyCode.Alpha5))
		{
			Debug.Log("TutorialManager.TutorialKind.Skill");
			TutorialManager.ShowTutorial(TutorialManager.TutorialKind.Skill, 0, Vector3.zero + new Vector3(0, 0.5f, 0));
		}

		if (Input.GetKeyDown(KeyCode.Alpha6))
		{
			Debug.Log("TutorialManager.TutorialKind.MissItem");
			TutorialManager.ShowTutorial(TutorialManager.TutorialKind.MissItem, 0, Vector3.zero + new Vector3(0, 0.5f, 0));
		}

		if (Input.GetKeyDown(KeyCode.Alpha7))
		{
			Debug.Log("TutorialManager.TutorialKind.Boss");
			TutorialManager.ShowTutorial(TutorialManager.TutorialKind.Boss, 0, Vector3.zero + new Vector3(0, 0.5f, 0));
		}

		if (Input.GetKeyDown(KeyCode.Alpha8))
		{
			Debug.Log("TutorialManager.TutorialKind.StageFail");
			TutorialManager.ShowTutorial(TutorialManager.TutorialKind.StageFail, 0, Vector3.zero + new Vector3(0, 0.5f, 0));
		}

		if (Input.GetKeyDown(KeyCode.Alpha9))
		{
			Debug.Log("TutorialManager.TutorialKind.RecoverHP");
			TutorialManager.ShowTutorial(TutorialManager.TutorialKind.RecoverHP, 0, Vector3.zero + new Vector3(0, 0.5f, 0));
		}
	}
}
