/*
 * Drives a three-tab settings popup: a settings tab with language, sound and Facebook controls, an
 * information tab, and a replay tab. Init fills labels from metadata and DataManager key lookups,
 * sets the sound button sprites from GameManager flags, and instantiates the language, information
 * and replay list items. The TouchTabButton methods switch which of the three panels is active
 * through the shared TabButtonController. Sound and language choices are written straight to
 * GameManager, and a confirmed language change closes all popups and loads the title scene. The
 * Facebook button starts a login or a confirmed logout and hides facebookInterlocked_ until one of
 * the link callbacks shows it again.
 */
using static EnumClass;
using JsonFx.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;



public class PopupSetting : PopupNormal
{
	[SerializeField]
	protected TabButtonController tabButtonController_;

	/// <summary>
	/// Tab labels are optional: each is set only when both the field and the matching metadata key
	/// are present.
	/// </summary>
	[SerializeField]
	protected TMPro.TextMeshProUGUI tabButtonText01_;
	[SerializeField]
	protected TMPro.TextMeshProUGUI tabButtonText02_;
	[SerializeField]
	protected TMPro.TextMeshProUGUI tabButtonText03_;

	[SerializeField]
	protected TMPro.TextMeshProUGUI languageText_;

	[SerializeField]
	protected TMPro.TextMeshProUGUI soundText_;
	[SerializeField]
	protected TMPro.TextMeshProUGUI sfxText_;
	[SerializeField]
	protected TMPro.TextMeshProUGUI bgmText_;

	[SerializeField]
	protected TMPro.TextMeshProUGUI interlockedText_;
	[SerializeField]
	protected TMPro.TextMeshProUGUI saveHelpText_;
	[SerializeField]
	protected TMPro.TextMeshProUGUI faceBookText_;

	[SerializeField]
	protected GameObject facebookInterlocked_;


	/// <summary>
	/// The three tab panels; each TouchTabButton method turns exactly one of them on and the other
	/// two off.
	/// </summary>
	[SerializeField]
	protected GameObject settingGameObject_;
	[SerializeField]
	protected GameObject informationGameObject_;
	[SerializeField]
	protected GameObject replayGameObject_;

	[SerializeField]
	protected ChangeSpriteButtonImage sfxImage_;
	[SerializeField]
	protected ChangeSpriteButtonImage bgmImage_;
	[SerializeField]
	protected Transform contentLanguageParent_;

	[SerializeField]
	protected GameObject contentLanguageItem_;

	[SerializeField]
	protected Transform contentInformationParent_;

	[SerializeField]
	protected Transform contentReplayParent_;

	/// <summary>
	/// One prefab serves both the information list and the replay list; each instance must carry a
	/// SettingItem component.
	/// </summary>
	[SerializeField]
	protected GameObject contentSettingItem_;

	/// <summary>
	/// Indexed by language number in AddItemLanguage, so it needs at least 15 entries or that loop
	/// throws.
	/// </summary>
	[SerializeField]
	protected List<Sprite> languageSpriteList_;

	/// <summary>
	/// Holds every language item created by AddItemLanguage so LanguageButton can switch all
	/// toggles but one off.
	/// </summary>
	private List<SettingLanguageItem> settingLanguageList_ = new List<SettingLanguageItem>();

	[SerializeField]
	protected Image replayNewIcon_;
	public override bool Init(Metadata metadata)
	{
		// If the base popup fails to initialise, nothing below runs and no list items are created.
		if (base.Init(metadata) == false)
			return false;

		if ((metadata["tabButtonText01"] != null) && (tabButtonText01_ != null))
			tabButtonText01_.text = metadata["tabButtonText01"].ToString();

		if ((metadata["tabButtonText02"] != null) && (tabButtonText02_ != null))
			tabButtonText02_.text = metadata["tabButtonText02"].ToString();

		if ((metadata["tabButtonText03"] != null) && (tabButtonText03_ != null))
			tabButtonText03_.text = metadata["tabButtonText03"].ToString();

		// Shows the replay tab's badge while GameManager reports an unseen replay;
		// TouchTabButton03 clears it.
		replayNewIcon_.enabled = GameManager.instance.IsNewReplay();
		
		SetText();
		SetFacebookText();

		SetSFXImage();
		SetBGMImage();
		// Each of these three calls instantiates new rows under its parent, so every call to Init
		// adds a fresh set.
		AddItemLanguage();
		AddItemInformation();
		AddItemReplay();
		return true;
	}

	

	private void SetText()
	{
		if (languageText_ != null)
			languageText_.text = DataManager.instance.GetVaule("setup_label_001");

		if (soundText_ != null)
			soundText_.text = DataManager.instance.GetVaule("setup_label_002");

		if (interlockedText_ != null)
			interlockedText_.text = DataManager.instance.GetVaule("setup_label_003");

		if (saveHelpText_ != null)
			saveHelpText_.text = DataManager.instance.GetVaule("setup_label_004");

		if(sfxText_ != null)
			sfxText_.text = DataManager.instance.GetVaule("setting_sound1");

		if (bgmText_ != null)
			bgmText_.text = DataManager.instance.GetVaule("setting_sound2");
		
	}

	

	private void SetFacebookText()
	{
		if(faceBookText_ != null)
        {
			// The label reflects the login state at the moment of the call; the link callbacks at
			// the end of the class call this again to refresh it.
			if (!ServerManager.instance.IsFacebookLoggedIn())
			{
				faceBookText_.text = DataManager.instance.GetVaule("facebook_interlocked");
			}
			else
            {
				faceBookText_.text = DataManager.instance.GetVaule("setting_facebook2");
            }
        }
	}
    private void OnDestroy()
    {
		// Empties the list and drops it when the popup object is destroyed.
		settingLanguageList_.RemoveRange(0, settingLanguageList_.Count);
		settingLanguageList_ = null;
    }


    /// <summary>
    /// 언어 버튼 추가 
    /// </summary>
    public void AddItemLanguage()
	{
		// Creates one toggle row per language value 0 to 14; the loop index is used as the sprite
		// index and cast to EnumLanguage.
		for (int i = 0; i < 15; i++)
		{
			Transform item = Instantiate(contentLanguageItem_).transform;
			item.SetParent(contentLanguageParent_);
			item.localScale = Vector3.one;
			item.localPosition = Vector3.zero;

			SettingLanguageItem settingItemAddItem = item.GetComponent<SettingLanguageItem>();
			settingItemAddItem.Language = languageSpriteList_[i];
			settingItemAddItem.LanguageType = (EnumClass.EnumLanguage)i;
			// Touching a row calls LanguageButton with that row, which asks for confirmation
			// before anything changes.
			settingItemAddItem.ToggleOnAction = LanguageButton;

			// Only the row whose number equals the current GameManager.Language starts switched
			// on.
			if (i == (int)GameManager.instance.Language)
			{
				settingItemAddItem.ToggleButton = true;
			}
			else
			{
				settingItemAddItem.ToggleButton = false;
			}

			settingLanguageList_.Add(settingItemAddItem);
		}
	}

	/// <summary>
	/// 소개 버튼 추가 
	/// </summary>
	public void AddItemInformation()
	{
		// The loop body runs once, with i = 0, so a single row is created.
		for (int i = 0; i <= 0; i++)
		{
			Transform item = Instantiate(contentSettingItem_).transform;
			item.SetParent(contentInformationParent_);
			item.localScale = Vector3.one;
			item.localPosition = Vector3.zero;

			SettingItem settingItemAddItem = item.GetComponent<SettingItem>();
			settingItemAddItem.ButtonText = DataManager.instance.GetVaule("look_at");
			settingItemAddItem.SettingItemType = (EnumClass.EnumSettingItemType)i;

			// Text is assigned only when value 0 is staffRoll; the button caption is set either
			// way.
			switch ((EnumClass.EnumSettingItemType)i)
			{
				case EnumClass.EnumSettingItemType.staffRoll:

					settingItemAddItem.Text = DataManager.instance.GetVaule("setting_info3");

					break;
			}
		}
	}
	public void AddItemReplay()
	{
		// Format strings for the chapter rows; the chapter number is filled in below.
		string OpeningText = DataManager.instance.GetVaule("setting_info5");
		string EndText = DataManager.instance.GetVaule("setting_info7");

		// Rows 1 to 21 are tied to cut scenes 0 to 20 by i - 1, and each row's item type is the
		// enum value i.
		for (int i = 1; i < 22; i++)
		{
			// Stops at the first cut scene not yet played, so the list shows an unbroken run of
			// played scenes and never skips a gap; if scene 0 was not played, no row is added.
			if (CutSceneManager.IsCutScenePlayed((EnumClass.EnumCutScene)(i-1)) == false)
				return;

			Transform item = Instantiate(contentSettingItem_).transform;
			item.SetParent(contentReplayParent_);
			item.localScale = Vector3.one;
			item.localPosition = Vector3.zero;

			SettingItem settingItemAddItem = item.GetComponent<SettingItem>();
			settingItemAddItem.ButtonText = DataManager.instance.GetVaule("look_at");
			settingItemAddItem.SettingItemType = (EnumClass.EnumSettingItemType)i;

			
			switch ((EnumClass.EnumSettingItemType)i)
			{
				case EnumClass.EnumSettingItemType.openingReplay:
					settingItemAddItem.Text = DataManager.instance.GetVaule("setting_info4");
					break;
				case EnumClass.EnumSettingItemType.chapterStartRePlay01:
				case EnumClass.EnumSettingItemType.chapterStartRePlay02:
				case EnumClass.EnumSettingItemType.chapterStartRePlay03:
				case EnumClass.EnumSettingItemType.chapterStartRePlay04:
				case EnumClass.EnumSettingItemType.chapterStartRePlay05:
				case EnumClass.EnumSettingItemType.chapterStartRePlay06:
				case EnumClass.EnumSettingItemType.chapterStartRePlay07:
				case EnumClass.EnumSettingItemType.chapterStartRePlay08:
				case EnumClass.EnumSettingItemType.chapterStartRePlay09:
				case EnumClass.EnumSettingItemType.chapterStartRePlay10:
					// (i+1 - 1)/2 is i/2 with integer division, so i = 5 gives 2 and i = 6 gives
					// 3.
					settingItemAddItem.Text = string.Format(OpeningText, (i+1 - 1)/2);
					break;
				case EnumClass.EnumSettingItemType.chapterEndRePlay01:
				case EnumClass.EnumSettingItemType.chapterEndRePlay02:
				case EnumClass.EnumSettingItemType.chapterEndRePlay03:
				case EnumClass.EnumSettingItemType.chapterEndRePlay04:
				case EnumClass.EnumSettingItemType.chapterEndRePlay05:
				case EnumClass.EnumSettingItemType.chapterEndRePlay06:
				case EnumClass.EnumSettingItemType.chapterEndRePlay07:
				case EnumClass.EnumSettingItemType.chapterEndRePlay08:
				case EnumClass.EnumSettingItemType.chapterEndRePlay09:
					settingItemAddItem.Text = string.Format(EndText, (i + 1 - 1) / 2);
					break;
				case EnumClass.EnumSettingItemType.endingReplay:
					settingItemAddItem.Text = DataManager.instance.GetVaule("setting_info6");
					break;
			}
		}
	}
	/// <summary>
	/// 셋팅 버튼 
	/// </summary>
	public void TouchTabButton01()
	{
		// When the controller was not assigned in the inspector, it is looked up on this object on
		// first use and kept.
		if (tabButtonController_ == null)
		{
			tabButtonController_ = GetComponent<TabButtonController>();
		}
		tabButtonController_.SelectTabButton(0);
		
		// Calls ReserOutlineMaterial on each LocalizeText that GetComponentsInChildren finds under
		// the panel about to be shown.
		LocalizeText[] localizeSet = settingGameObject_.GetComponentsInChildren<LocalizeText>();
		for (int i = 0; i < localizeSet.Length; i++)
		{
			localizeSet[i].ReserOutlineMaterial();
		}
		SoundManager.instance.PlaySound(EnumClass.EffectSound.ui_button, 1f, EnumClass.SoundChannel.System);

		settingGameObject_.SetActive(true);
		informationGameObject_.SetActive(false);
		replayGameObject_.SetActive(false);
	}

	/// <summary>
	/// 소개 버튼 
	/// </summary>
	public void TouchTabButton02()
	{
		if (tabButtonController_ == null)
		{
			tabButtonController_ = GetComponent<TabButtonController>();
		}
		tabButtonController_.SelectTabButton(1);
		
		LocalizeText[] localizeSet = informationGameObject_.GetComponentsInChildren<LocalizeText>();
		for (int i = 0; i < localizeSet.Length; i++)
		{
			localizeSet[i].ReserOutlineMaterial();
		}
		SoundManager.instance.PlaySound(EnumClass.EffectSound.ui_button, 1f, EnumClass.SoundChannel.System);

		settingGameObject_.SetActive(false);
		informationGameObject_.SetActive(true);
		replayGameObject_.SetActive(false);
	}
	public void TouchTabButton03()
	{
		// Opening the replay tab marks replays as seen in GameManager and hides the badge, only
		// the first time while it is still shown.
		if (replayNewIcon_.enabled)
		{
			GameManager.instance.SetNewReplay(GameManager.EnumNewIcon.newIconOff);
			replayNewIcon_.enabled = false;
		}

		if (tabButtonController_ == null)
		{
			tabButtonController_ = GetComponent<TabButtonController>();
		}
		tabButtonController_.SelectTabButton(2);
		
		LocalizeText[] localizeSet = replayGameObject_.GetComponentsInChildren<LocalizeText>();
		for (int i = 0; i < localizeSet.Length; i++)
		{
			localizeSet[i].ReserOutlineMaterial();
		}
		SoundManager.instance.PlaySound(EnumClass.EffectSound.ui_button, 1f, EnumClass.SoundChannel.System);

		settingGameObject_.SetActive(false);
		informationGameObject_.SetActive(false);
		replayGameObject_.SetActive(true);
	}
	public void LanguageButton(SettingLanguageItem touchedItem) //언어 버튼
	{
		// The confirm callback sets the language, updates the toggles so only the touched row is
		// on, closes every popup and loads the title scene; the no-callback is null, so cancelling
		// changes nothing.
		PopupManager.instance.OpenYesOrNo(() => { GameManager.instance.Language = touchedItem.LanguageType;
			for (int i = 0; i < settingLanguageList_.Count; i++)
			{
				SettingLanguageItem languageItem = settingLanguageList_[i];
				if (languageItem == touchedItem)
				{
					
						languageItem.ToggleButton = true;
					
				}
				else
				{
					languageItem.ToggleButton = false;
					
				}
			}

			PopupManager.instance.CloseAllPopup();
			GameManager.instance.ChangeScene(GameManager.instance.SCENE_NAME_TITLE_SCENE);

		},null, DataManager.instance.GetVaule("notice_textchange"));
	}


	/// <summary>
	/// 페이스북 버튼 
	/// </summary>
	public void TouchFacebookButton()
	{
		SoundManager.instance.PlaySound(EnumClass.EffectSound.ui_button, 1f, EnumClass.SoundChannel.System);
		// Not logged in: a login is attempted only when the server manager reports itself
		// initialised and the device has some network reachability.
		if (ServerManager.instance.IsFacebookLoggedIn() == false)
		{
			if (ServerManager.instance.Initialized() == false ||
				Application.internetReachability == NetworkReachability.NotReachable)
			{
				string offlineText = DataManager.instance.GetVaule("alert_offline");
				// The offline message closes itself through CloseLastPopup, and the method returns
				// without touching facebookInterlocked_.
				PopupManager.instance.OpenMessage(offlineText, PopupManager.instance.CloseLastPopup);
				return;
			}
			ServerManager.instance.FacebookLogin();
			// Hidden while the login runs; onLinkFacebook or errorLinkFacebook shows it again.
			facebookInterlocked_.SetActive(false);
			
		}
        else
        {
			// Logged in: the logout happens only if the user confirms; either answer first closes
			// the confirm popup.
			System.Action YesAction = () =>
			{
				PopupManager.instance.CloseLastPopup();
				ServerManager.instance.FacebookLogOut();
				facebookInterlocked_.SetActive(false);
			};

			System.Action NoAction = () =>
			{
				PopupManager.instance.CloseLastPopup();
			};

			string alertText = DataManager.instance.GetVaule("setting_facebook4");
			string buttonText = DataManager.instance.GetVaule("setting_facebook2");
			PopupManager.instance.OpenFunctionConfirm(YesAction, NoAction, alertText,
				buttonText, 0, ConfirmButtonType.None);
		}
	}

	/// <summary>
	/// SFX 버튼 
	/// </summary>
	public void TouchSFXButton()
	{
		bool bPlay = false;
		// Flips IsSFX and keeps the new value in bPlay; turning effects off also stops any sound
		// that is playing.
		GameManager.instance.IsSFX = bPlay = !GameManager.instance.IsSFX;
		if (bPlay == false)
		{
			SoundManager.instance.StopSound();
		}
		SetSFXImage();
		// The click sound is played after the flag change, so it goes through the new setting.
		SoundManager.instance.PlaySound(EnumClass.EffectSound.ui_button, 1f, EnumClass.SoundChannel.System);
	}

	/// <summary>
	/// Picks the on or off sprite from the ChangeSpriteButtonImage to match GameManager.IsSFX.
	/// </summary>
	private void SetSFXImage()
	{
		if (GameManager.instance.IsSFX == true)
		{
			sfxImage_.button_.image.sprite = sfxImage_.on_;
		}
		else
		{
			sfxImage_.button_.image.sprite = sfxImage_.off_;
		}
	}

	/// <summary>
	/// BGM 버튼 
	/// </summary>
	public void TouchBGMButton()
	{
		// Turning music off stops the BGM with 0f passed to StopBGM; turning it on restarts the
		// scene's BGM through PlaySceneBGM(false).
		if (GameManager.instance.IsBGM)
		{

			GameManager.instance.IsBGM = false;
			Debug.Log(GameManager.instance.IsBGM);
			SoundManager.instance.StopBGM(0f);


		}
		else
		{
			GameManager.instance.IsBGM = true;
			Debug.Log(GameManager.instance.IsBGM);
			SoundManager.instance.PlaySceneBGM(false);
		}
		SetBGMImage();
		SoundManager.instance.PlaySound(EnumClass.EffectSound.ui_button, 1f, EnumClass.SoundChannel.System);
		Debug.Log(GameManager.instance.IsBGM);
	}

	/// <summary>
	/// Picks the on or off sprite to match GameManager.IsBGM, the same way SetSFXImage does for
	/// effects.
	/// </summary>
	private void SetBGMImage()
	{
		if (GameManager.instance.IsBGM == true)
		{
			bgmImage_.button_.image.sprite = bgmImage_.on_;
		}
		else
		{
			bgmImage_.button_.image.sprite = bgmImage_.off_;
		}
	}

	/// <summary>
	/// Each of these three handlers re-reads the login state for the label and shows
	/// facebookInterlocked_ again after the button hid it; errorLinkFacebook ignores its data
	/// argument.
	/// </summary>
	public void onLinkFacebook()
	{
		SetFacebookText();
		facebookInterlocked_.SetActive(true);
	}

    public void errorLinkFacebook(object data)
    {
		SetFacebookText();
		facebookInterlocked_.SetActive(true);
	}

    public void onUnlinkFacebook()
    {
		SetFacebookText();
		facebookInterlocked_.SetActive(true);
	}
}
