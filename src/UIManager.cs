/*
 * Manages the shared UI on a root object found by the UIRoot tag: scene entry and exit, screen
 * fades, the loading screen and its progress, the connection image, and two handler lists for
 * refreshing displays and new-item icons. The root is found on first use and then cached. Fades
 * run as coroutines that lerp the alpha of a full-screen image, and FadeOutIn chains a fade-out, a
 * caller action and a fade-in.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UIManager : Singleton<UIManager>
{
    public enum EnumFadeType { none, fadeIn, fadeOut }

    private UIRoot uiRoot_;
    /// <summary>
    /// These are multicast delegates, and a handler stays subscribed until it is removed with the
    /// matching Remove method.
    /// </summary>
    private System.Action updateDisplay_;
    private System.Action updateNewIcon_;

    [SerializeField]
    private float fadeTime_ = 0.5f;

    private EnumFadeType fadeType_ = EnumFadeType.none;

    public UIRoot UIRootComponent
    {
        get
        {
            // FindGameObjectWithTag returns null when no object has the tag, and the GetComponent
            // call on that result then throws.
            if (uiRoot_ == null)
                uiRoot_ = GameObject.FindGameObjectWithTag("UIRoot").GetComponent<UIRoot>();

            return uiRoot_;
        }
    }

    public EnumFadeType FadeType { get { return fadeType_; } }

    void Start()
    {
        Debug.logger.Log(DTAG.START, "UIManager");
    }

    #region Scene 열기
    public void LoadScene(string sceneName)
    {
        // Sets the drag threshold to about 0.5 cm in pixels. Example: at 326 dpi, 0.5 × 326 / 2.54
        // ≈ 64 pixels.
        UnityEngine.EventSystems.EventSystem.current.pixelDragThreshold = (int)(0.5f * Screen.dpi / 2.54f);
        
        if (sceneName == GameManager.instance.SCENE_NAME_TITLE_SCENE)
        {

        }
        else if (sceneName == GameManager.instance.SCENE_NAME_STAGE_SCENE)
        {
        }
        else if (sceneName == GameManager.instance.SCENE_NAME_GAME_SCENE)
		{
		}
		else if (sceneName == GameManager.instance.SCENE_NAME_LEVEL_DISIGN_SCENE)
		{
		}
    }

    void AddChild(Transform parent, GameObject child)
    {
        RectTransform tempTrans = (RectTransform)child.transform;
        // Passing false keeps the local values, which are then reset to zero offset, zero size
        // delta and unit scale under the new parent.
        tempTrans.SetParent(parent, false);
        tempTrans.localPosition = Vector3.zero;
        tempTrans.localScale = Vector3.one;
        tempTrans.sizeDelta = Vector2.zero;
        tempTrans.anchoredPosition = Vector2.zero;
        
        // Sets the layer of the child's own object to the root's layer, not the layer of its
        // descendants.
        child.layer = UIRootComponent.gameObject.layer;
        
        // Strips the suffix that Unity adds to instantiated copies.
        child.transform.name = tempTrans.name.Replace("(Clone)", string.Empty);
    }

    public void ExitScene(string sceneName)
    {
        if (sceneName == GameManager.instance.SCENE_NAME_STAGE_SCENE)
        {
            // Walks the children from last to first; Destroy takes effect at the end of the frame.
            for (int i = UIRootComponent.MenuRoot.childCount - 1; 0 <= i; --i)
                Destroy(UIRootComponent.MenuRoot.GetChild(i).gameObject);
        }
        else if (sceneName == GameManager.instance.SCENE_NAME_GAME_SCENE)
        {
            for (int i = UIRootComponent.InGameRoot.childCount - 1; 0 <= i; --i)
                Destroy(UIRootComponent.InGameRoot.GetChild(i).gameObject);
        }
		else if (sceneName == GameManager.instance.SCENE_NAME_LEVEL_DISIGN_SCENE)
		{
		}
    }

    #endregion

    #region UpdateDisplay
    /// <summary>
    /// 데이터 변경이 발생했을때 호출. (재화변경, 파츠변경, 코스튬 변경)
    /// </summary>
    public void AddUpdateDisplay(System.Action updateDisplay)
    {
        updateDisplay_ += updateDisplay;
    }

    public void RemoveUpdateDisplay(System.Action updateDisplay)
    {
        updateDisplay_ -= updateDisplay;
    }

    public void UpdateDisplay()
    {
        // PopupManager is refreshed first, then every subscribed handler.
        Singleton<PopupManager>.instance.UpdateDisplay();

        if (updateDisplay_ != null)
            updateDisplay_();
    }

    public void AddUpdateNewIcon(System.Action updateNewIcon)
    {
        updateNewIcon_ += updateNewIcon;
    }

    public void RemoveUpdateNewIcon(System.Action updateNewIcon)
    {
        updateNewIcon_ -= updateNewIcon;
    }

    public void UpdateNewIcon()
    {
        if (updateNewIcon_ != null)
            updateNewIcon_();
    }
    #endregion

    public void SetActiveLoading(bool isActive)
    {
        UIRootComponent.loadingRoot.gameObject.SetActive(isActive);

        // All language variants and the title are hidden first, so exactly one variant is shown
        // after the switch.
        UIRootComponent.LoadingInfo.loadKo_.SetActive(false);
        UIRootComponent.LoadingInfo.loadEn_.SetActive(false);
        UIRootComponent.LoadingInfo.loadChi_.SetActive(false);
		UIRootComponent.LoadingInfo.title_.enabled = false;

        // Tip numbers 8 and 9 are left out. The random index runs from 0 to 11, so index 7, for
        // example, gives the key loading_tip10.
        int[] tipArray = new int[]{ 1, 2, 3, 4, 5, 6, 7, 10, 11, 12, 13, 14};
        int randomNum = Random.Range(0, tipArray.Length);

        UIRootComponent.LoadingInfo.tip_.text = Singleton<DataManager>.instance.GetVaule("loading_tip" + tipArray[randomNum]);

        switch (Singleton<GameManager>.instance.Language)
        {
            case EnumClass.EnumLanguage.korean:
                UIRootComponent.LoadingInfo.loadKo_.SetActive(true);
				break;
			case EnumClass.EnumLanguage.english:
                UIRootComponent.LoadingInfo.loadEn_.SetActive(true);
				break;
			case EnumClass.EnumLanguage.chinese:
                UIRootComponent.LoadingInfo.loadChi_.SetActive(true);
				break;			
			// Any other language shows the English text and turns the title on.
			default:
                UIRootComponent.LoadingInfo.loadEn_.SetActive(true);
				UIRootComponent.LoadingInfo.title_.enabled = true;
				break;
        }
    }

    public void FadeStart(EnumFadeType type, System.Action fadeFinishAction = null)
    {
        // The type is set before the coroutine starts, so FadeType reports the new value at once.
        fadeType_ = type;

        StartCoroutine(FadeStartCoroutine(type, fadeFinishAction));
    }

    public void FadeOutIn(System.Action fadeOutFinishAction, System.Action fadeInFinishAction = null)
    {
        // The fade-in starts only after the fade-out callback returns, so changes made in that
        // callback happen behind a fully covered screen.
        FadeStart(EnumFadeType.fadeOut, () =>
            {
                fadeOutFinishAction();
                FadeStart(EnumFadeType.fadeIn, fadeInFinishAction);
            }
        );
    }

    IEnumerator FadeStartCoroutine(EnumFadeType type, System.Action fadeFinishAction)
    {
        UIRootComponent.FadeInOut.enabled = true;
        float time = 0f;
        // A fade-in goes from opaque to clear, and a fade-out goes from clear to opaque.
        float alpha = type == EnumFadeType.fadeIn ? 1f : 0f;
        float targetAlpha = type == EnumFadeType.fadeIn ? 0f : 1f;
        UIRootComponent.FadeInOut.color = new Color(UIRootComponent.FadeInOut.color.r, UIRootComponent.FadeInOut.color.g, UIRootComponent.FadeInOut.color.b, alpha);

        // The loop ends only when alpha equals the target exactly. Mathf.Lerp clamps its factor at
        // 1, so the target is reached once time passes 1, which takes 0.5 s with fadeTime_ 0.5.
        while (UIRootComponent.FadeInOut.color.a != targetAlpha)
        {
            yield return null;

            // Uses scaled time, unlike the SoundManager fades, so a time scale of zero stalls the
            // fade.
            time += Time.deltaTime / fadeTime_;

            UIRootComponent.FadeInOut.color = new Color(UIRootComponent.FadeInOut.color.r, UIRootComponent.FadeInOut.color.g, UIRootComponent.FadeInOut.color.b, 
                Mathf.Lerp(alpha, targetAlpha, time));
        }

        // Only a fade-in hides the image and resets the type; after a fade-out the screen stays
        // covered.
        if (type == EnumFadeType.fadeIn)
        {
            UIRootComponent.FadeInOut.enabled = false;
            fadeType_ = EnumFadeType.none;
        }

        if (fadeFinishAction != null)
            fadeFinishAction();
    }

    #region 로딩 프로그래스
    public void SetLoadingProgress(float progress)
    {
        UIRootComponent.LoadingProgress = progress;
    }

    public float GetLoadingProgress()
    {
        return UIRootComponent.LoadingProgress;
    }
	#endregion

	public void ShowConnentImage()
	{
		UIRootComponent.ConnectImage.Show();
	}
	public void HideConnectImage()
	{
		UIRootComponent.ConnectImage.Hide();
	}
}
