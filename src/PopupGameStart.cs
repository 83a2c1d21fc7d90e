/*
 * Drives the popup shown before a stage starts. Init sets the progress text from metadata and
 * clears the tip. The host calls SetTitle, StartBubbleStar and UpdateDisplay to show the stage
 * number, the earned stars and the item counts. StartGame locks the start and exit buttons and
 * asks GameSceneUI to start play. After a successful start, isGameStart_ stays true for one
 * second, and while it is true PopupExit does not load the stage scene. The two store buttons
 * first check server initialization and network reachability, then open the store's item tab.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using System.Collections;

public class PopupGameStart : PopupNormal
{
    [SerializeField] protected TextMeshProUGUI prossessText_;
    [SerializeField] protected TextMeshProUGUI tipText_;

    [SerializeField] protected TextMeshProUGUI revivalCount_;
    [SerializeField] protected TextMeshProUGUI timerCount_;

    [SerializeField] protected Image starOn1;
    [SerializeField] protected Image starOn2;
    [SerializeField] protected Image starOn3;

    [SerializeField] protected Button button;
    [SerializeField] protected Button exitButton;

    [SerializeField] protected Image heart;

    /// <summary>
    /// Number of stars to fill; BubbleStar compares it against positions 1 to 3.
    /// </summary>
    private int starCount = 0;
    /// <summary>
    /// Set when BubbleStar finds no star left to fill, which ends its loop.
    /// </summary>
    private bool bubbleStarFinished = false;

    /// <summary>
    /// True from StartGame until one second after a successful start, or until a failed start
    /// resets it; PopupExit reads it.
    /// </summary>
    private bool isGameStart_ = false;

    [SerializeField] public ResultRankingItem rankingItem;

    void Start()
    {
        Debug.logger.Log(DTAG.START, "PopupGameStart");
    }

    public override bool Init(Metadata metadata)
    {
        if(base.Init(metadata) == false)
        {
            return false;
        }

        // If either the metadata entry or the text field is missing, the label keeps its prefab
        // text.
        if (metadata["prossessText"] != null && prossessText_ != null)
        {
            prossessText_.text = metadata["prossessText"] as string;
        }

        // The tip is cleared on every Init.
        tipText_.text = string.Empty;
            
        return true;
    }
    
    public void SetExitButtonNomal()
    {
        exitButton.interactable = true;
        var colorImage = exitButton.GetComponent<Image>();
        // Gives the exit button its own material before changing grayscale, so other images that
        // use the original material keep their look.
        colorImage.material = new Material(colorImage.material);
        colorImage.material.SetFloat("_GrayscaleAmount", 0f);
    }

    public void SetTitle(int index)
    {
        // The localized title label followed by the stage number, e.g. "{label} 5".
        title_.text = string.Format("{0} {1}", DataManager.instance.GetVaule("ingame_start_title"), index);
    }

    public void StartBubbleStar(int count)
    {
        starCount = count;

        // A count of zero leaves the star images as they are and starts no animation.
        if(starCount == 0)
        {
            return;
        }

        // All three stars are emptied so they can fill one at a time.
        starOn1.fillAmount = 0f;
        starOn2.fillAmount = 0f;
        starOn3.fillAmount = 0f;

        StartCoroutine(BubbleStar());
    }

    IEnumerator BubbleStar()
    {
        yield return new WaitForSeconds(0.3f);

        // Each pass takes the first star that is not full, and fills it only if starCount reaches
        // that star's position. With count 2: star 1 fills, wait 0.25 s, star 2 fills, wait, then
        // star 3 is not full but the count is not 3, so the loop ends.
        while (!bubbleStarFinished)
        {
            Image targetStar = null;
            if (starOn1.fillAmount < 1f)
            {
                if(1 <= starCount)
                {
                    targetStar = starOn1;
                }
            }
            else if (starOn2.fillAmount < 1f)
            {
                if (2 <= starCount)
                {
                    targetStar = starOn2;
                }
            }
            else if (starOn3.fillAmount < 1f)
            {
                if (starCount == 3)
                {
                    targetStar = starOn3;
                }
            }

            if (targetStar != null)
            {
                targetStar.fillAmount = 1f;
                yield return new WaitForSeconds(0.25f);
            }
            else
            {
                bubbleStarFinished = true;
            }

            // Waits one frame at the end of every pass.
            yield return null;
        }
    }


    public void ShowStoreForTimer()
    {
        // The store needs an initialized server and a network. Otherwise it shows a message whose
        // action closes the last popup.
        if (ServerManager.instance.Initialized() == false || Application.internetReachability == NetworkReachability.NotReachable)
        {
            PopupManager.instance.OpenMessage(DataManager.instance.GetVaule("alert_offline"), PopupManager.instance.CloseLastPopup);
            return;
        }

        PopupManager.instance.OpenStore(PopupStore.EnumInitTabButton.item);
    }

    public void ShowStoreForRevival()
    {
        // Same checks and the same item tab as ShowStoreForTimer.
        if (ServerManager.instance.Initialized() == false || Application.internetReachability == NetworkReachability.NotReachable)
        {
            PopupManager.instance.OpenMessage(DataManager.instance.GetVaule("alert_offline"), PopupManager.instance.CloseLastPopup);
            return;
        }

        PopupManager.instance.OpenStore(PopupStore.EnumInitTabButton.item);
    }

    /// <summary>
    /// 화면정보 갱신하기
    /// </summary>
    public override void UpdateDisplay()
    {
        if (revivalCount_ != null)
        {
            revivalCount_.text = GameManager.instance.RevivalCount.ToString();
        }

        if(timerCount_ != null)
        {
            timerCount_.text = GameManager.instance.TimerCount.ToString();
        }

        // Heart fill is empty for fever time, half for a fixed-term item, full otherwise; fever
        // wins if both are set.
        if(heart != null)
        {
            heart.material.SetFloat("_Grayscale", 0f);

            if (GameManager.instance.IsFeverTimeItem)
            {
                heart.fillAmount = 0f;
            }
            else if(GameManager.instance.IsFixedTermItem)
            {
                heart.fillAmount = 0.5f;
            }
            else
            {
                heart.fillAmount = 1f;
            }
            
        }
    }

    /// <summary>
    /// 게임시작
    /// </summary>
    public void StartGame()
    {
        isGameStart_ = true;
        // The back button stays disabled until a failed start turns it back on.
        GameManager.instance.isBackButtonEnable_ = false;

        button.interactable = false;

        StartCoroutine(StartAction());
    }

    private IEnumerator StartAction()
    {
        Debug.Log("PopupGameStart => StartAction");

        exitButton.interactable = false;
        // Grays out the exit button; SetExitButtonNomal reverses this when the start fails.
        exitButton.GetComponent<Image>().material.SetFloat("_GrayscaleAmount", 1f);

        button.GetComponent<Button>().interactable = false;

        // StartPlay(true) reports whether play began, and only a failed start unlocks the popup
        // below.
        bool started = GameSceneUI.SP.StartPlay(true);
        SoundManager.instance.PlaySound(EnumClass.EffectSound.ui_button);
        if (!started)
        {
            // Nothing started (no heart to spend): the popup works again.
            isGameStart_ = false;
            GameManager.instance.isBackButtonEnable_ = true;
            button.interactable = true;
            SetExitButtonNomal();
            yield break;
        }
        // After a successful start the buttons stay locked; only the flag is cleared after one
        // second.
        yield return new WaitForSeconds(1f);

        isGameStart_ = false;
    }

    public void ExitGame()
    {
        PopupManager.instance.CloseLastPopup();
    }

    public override void PopupExit(UnityAction closePopup)
    {
        // Exiting when no start is in progress goes back to the stage scene; during the start
        // window it only closes the popup.
        if(isGameStart_ == false)
        {
            GameSceneUI.SP.LoadStageScene();
        }

        base.PopupExit(closePopup);
    }
}
