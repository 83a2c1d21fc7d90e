/*
 * Runs the stage countdown and its on-screen display. Once StartCount has been called, Update
 * subtracts frame time from the remaining seconds. It also publishes a shared frame delta and
 * total time, and these stop advancing whenever cStopped is set. SetTimeText switches to an
 * emergency look at ten seconds or less and starts the plus-button blink. Reaching zero disables
 * the button and either shows the time-out tutorial or calls MobilizeAllMonsterList. TryRefillTime
 * picks how a refill is paid for: free, with a time item, or with gems. RefillTime adds twenty
 * seconds and resets the warning state.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using Server;


public class GameTimer : MonoBehaviour
{
    /// <summary>
    /// Static handle assigned in Awake; GameTutorial reads the stopped flag through it, and
    /// RefillTime checks it too.
    /// </summary>
    public static GameTimer SP = null;
    public TextMeshProUGUI timeText = null;
    public TextMeshProUGUI itemCount = null;
    public Image bgImage = null;
    public GameObject button = null;
    public Transform particle;
    /// <summary>
    /// Seconds since StartCount, counted even while stopped; GetPlayTime truncates it to whole
    /// seconds.
    /// </summary>
    private float playTime = 0f;
    /// <summary>
    /// True while FlickerPlusButton runs. SetTimeText checks it so only one blink coroutine starts,
    /// and RefillTime clears it to end the loop.
    /// </summary>
    private bool flicker = false;

    [SerializeField] private Sprite bgNomal;
    [SerializeField] private Sprite bgEmergency;
    private readonly Color nomalColor = new Color(255f, 255f, 255f);
    private readonly Color emergencyColor = CommonMath.HexToColor("E5233E");
    /// <summary>
    /// Remaining seconds, clamped at zero in Update so that the exact comparison with 0 there can
    /// detect the end.
    /// </summary>
    private float curCount = 0f;
    /// <summary>
    /// Static and read through cTime and cDeltaTime. time only advances on frames that are not
    /// stopped, and StartCount resets it.
    /// </summary>
    private static float time = 0f;
    private static float deltaTime = 0f;
    private bool countBegin = false;
    /// <summary>
    /// Set when the countdown reaches zero or StopCount is called; while it is true, Update stops
    /// counting down.
    /// </summary>
    private bool countEnd = false;
    private bool stopped = false;
    private bool isTrialMode = false;
    /// <summary>
    /// Makes the time-over sound play once per entry into the last ten seconds; RefillTime clears
    /// it.
    /// </summary>
    private bool emergencyPlayed = false;
    public float cCurrentCount { get { return curCount; } }
    public static float cTime { get { return time; } }
    public static float cDeltaTime { get { return deltaTime; } }
    public bool cCountEnd { get { return countEnd; } }
    public bool cStopped { get { return stopped; } set { stopped = value; } }

    private void Awake()
    {
        SP = this;
        var image = button.GetComponent<Image>();
        // Gives this Image its own material copy, so setting _GrayscaleAmount later grays only
        // this button and not every Image sharing the original material.
        image.material = new Material(image.material);
        image.material.SetFloat("_GrayscaleAmount", 0f);
    }

    void Start()
    {
        bgImage.sprite = bgNomal;

        // UIManager calls UpdateDisplay on its refreshes. The short Invoke also fills in the item
        // count once, just after start.
        Singleton<UIManager>.instance.AddUpdateDisplay(UpdateDisplay);
        Invoke("UpdateDisplay", 0.01f);
    }

    void OnDestroy()
    {
        // Unregisters so the manager stops calling into this destroyed component; the check skips
        // this when no manager instance exists.
        if (Singleton<UIManager>.instance != null)
        {
            Singleton<UIManager>.instance.RemoveUpdateDisplay(UpdateDisplay);
        }
    }

    void Update()
    {
        // Cleared first, so cDeltaTime reads zero on stopped frames while playTime still grows.
        deltaTime = 0f;
        playTime += Time.deltaTime;
        if (stopped == true)
        {
            return;
        }

        deltaTime = Time.deltaTime;
        time += deltaTime;

        // Counting runs only between StartCount and either the end at zero or StopCount.
        if (countBegin == true && countEnd == false)
        {
            curCount -= Time.deltaTime;
            if(curCount < 0f)
            {
                curCount = 0f;
            }

            // The cast truncates: 9.7 seconds left displays 9.
            SetTimeText((int)curCount);

            if (curCount == 0f)
            {
                countEnd = true;
                button.GetComponent<Image>().material.SetFloat("_GrayscaleAmount", 1f);
                button.GetComponent<Button>().interactable = false;

                // The time-out tutorial is offered only if it has not been played. If it is not
                // shown, monsters are mobilized here; otherwise the TimeOut_1 case in
                // GameTutorial.OnPointUpTutorials makes that call when the player taps.
                bool tutorialShown = TutorialManager.IsTutorialPlayed(TutorialManager.TutorialKind.TimeOut) == false ? TutorialManager.ShowTutorial(TutorialManager.TutorialKind.TimeOut, 0, transform.Find("TutPos").position) : false;
                if(tutorialShown == false)
                {
                    MonsterStatePanelGroup.SP.MobilizeAllMonsterList();
                }
            }
        }
    }

    void SetTimeText(int count)
    {
        timeText.text = count.ToString();
        // Runs every frame during the countdown, so the sprite and color are reassigned on each
        // call.
        if (count <= 10)
        {
            bgImage.sprite = this.bgEmergency;
            timeText.color = emergencyColor;
            if (emergencyPlayed == false)
            {
                emergencyPlayed = true;
                Singleton<SoundManager>.instance.PlaySound(EnumClass.EffectSound.stage_timeover, 1f, EnumClass.SoundChannel.System);
            }

            // StartCoroutine runs FlickerPlusButton up to its first yield at once, which sets
            // flicker to true, so later per-frame calls here start no second copy.
            if (flicker == false)
            {
                StartCoroutine(FlickerPlusButton());
            }
        }
        else
        {
            bgImage.sprite = this.bgNomal;
            timeText.color = nomalColor;
        }
    }

    public void SetTime(int count)
    {
        curCount = count;
        SetTimeText(count);
    }

    public void StartCount()
    {
        countBegin = true;
        countEnd = false;

        // playTime and the static time restart with each countdown, while curCount keeps whatever
        // SetTime gave it.
        playTime = 0f;
        time = 0f;
    }

    public void StopCount()
    {
        // StopCount and ResumeCount only toggle countEnd, so the remaining time survives the pair.
        countEnd = true;
    }

    public void ResumeCount()
    {
        countEnd = false;
    }

    public void TryRefillTime()
    {
        // Once the countdown has hit zero nothing can be refilled; Update has also disabled the
        // button by then.
        if (curCount == 0f)
        {
            return;
        }

        // The trial path refills for free, leaves trial mode, closes the tutorial, resumes time
        // and lowers the shown item count by one.
        if (isTrialMode == true)
        {
            RefillTime();
            isTrialMode = false;
            GameTutorial.SP.HideTutorial();
            GameTutorial.SP.ResumeTime();
            itemCount.text = (System.Convert.ToInt32(itemCount.text) - 1).ToString();
            return;
        }

        if (Singleton<GameManager>.instance.IsFeverTimeItem == true)
        {
            RefillTime();
            return;
        }

        // Time stays paused while the popups below are open; each cancel path resumes it.
        PlayManager.SP.PauseTime();
        if(Singleton<ServerManager>.instance.Initialized() == false || Application.internetReachability == NetworkReachability.NotReachable)
        {
			Singleton<PopupManager>.instance.OpenMessage
				(
					Singleton<DataManager>.instance.GetVaule("alert_offline"), 
					() => 
					{
						Singleton<PopupManager>.instance.CloseLastPopup();
						PlayManager.SP.ResumeTime();
					}
				);

			return;
        }

        // Confirming spends one time item through the server and closes the popup without
        // resuming; RefillTime resumes play if the timer is still stopped.
        if (Singleton<GameManager>.instance.TimerCount >= 1)
        {
            System.Action confirmCallback = delegate
            {
                Singleton<ServerManager>.instance.UseItem(Server.ItemType.Time);
                Singleton<PopupManager>.instance.CloseLastPopup();       
            };
            System.Action cancelCallback = delegate
            {
                Singleton<PopupManager>.instance.CloseLastPopup();
                PlayManager.SP.ResumeTime();       
            };
            string message = string.Format(Singleton<DataManager>.instance.GetVaule("addtime_msg_01"), Singleton<DataManager>.instance.GetVaule("name_shop_item_0003"));
            string yesText = Singleton<DataManager>.instance.GetVaule("addtime_msg_01_btn");
            Singleton<PopupManager>.instance.OpenFunctionConfirm(confirmCallback, cancelCallback, message, yesText, 1, EnumClass.ConfirmButtonType.time);
        }
        else
        {
            // The price starts from funcTimeMinGem and is replaced by the listed func_time_plus
            // price when one exists. It is then scaled by the difficulty factor and doubled for
            // each earlier time purchase this play. For example, price 10, factor 1.5 and
            // cFuncTimeCount 2 give 10 × 1.5 × 4 = 60 gems.
            float requireGemCount = Singleton<GameManager>.instance.funcTimeMinGem;
            DataFuncItem item = Server.System.inst.funcItems.Find(obj => obj.dataId == EnumClass.PurchaseFunctionRequest.func_time_plus.ToString());
            if (item != null)
            {
                requireGemCount = item.price;
            }
            float value = Singleton<ServerManager>.instance.GetPriceValueForDifficulty();
            requireGemCount *= value;
            requireGemCount *= Mathf.Pow(2, PlayManager.SP.cFuncTimeCount);

            System.Action confirmCallback = delegate
            {
                // The price is truncated to int for both the check and the charge. When gems are
                // short, the popup gets the missing amount: 60 needed with 45 held reports 15.
                if ((int)requireGemCount <= Singleton<GameManager>.instance.GemCount)
                {
                    Singleton<PopupManager>.instance.CloseLastPopup();
                    Singleton<ServerManager>.instance.PurchaseFunction(EnumClass.PurchaseFunctionRequest.func_time_plus, 1, (int)requireGemCount);
                }
                else
                {
                    System.Action closeCallback = delegate
                    {
                        Singleton<PopupManager>.instance.CloseLastPopup();
                    };
                    Singleton<PopupManager>.instance.OpenGemLack((int)requireGemCount - Singleton<GameManager>.instance.GemCount, Singleton<DataManager>.instance.GetVaule("addtime_msg_05"), closeCallback);
                }
            };
            System.Action cancelCallback = delegate
            {
                Singleton<PopupManager>.instance.CloseLastPopup();
                PlayManager.SP.ResumeTime();
            };

            string message = string.Format(Singleton<DataManager>.instance.GetVaule("addtime_msg_02"), (int)requireGemCount);
            string yesText = Singleton<DataManager>.instance.GetVaule("addtime_msg_01_btn");
            Singleton<PopupManager>.instance.OpenFunctionConfirm(confirmCallback, cancelCallback, message, yesText, (int)requireGemCount, EnumClass.ConfirmButtonType.gem);        
        }
    }
    public void RefillTime()
    {
        // Resumes play first if the timer is stopped, as it is while a refill popup is open.
        if (SP.cStopped == true)
        {
            PlayManager.SP.ResumeTime();
        }

        curCount += 20f;
        // The +1 shows one more second for a single frame: remaining 3.4 becomes 23.4 and shows
        // 24, then the next Update shows 23.
        SetTimeText((int)curCount + 1);
        // Clearing flicker ends the blink loop, which then leaves the button shown. The new value
        // is above ten, so SetTimeText has already restored the normal look.
        flicker = false;
        emergencyPlayed = false;
        Singleton<ParticleManager>.instance.ShowParticle(particle, Particle.ParticleType.ef_use_increasingTime, 0f, 0f);
        Singleton<SoundManager>.instance.PlaySound(EnumClass.EffectSound.stage_addTime, 1f, EnumClass.SoundChannel.System);        
    }

    public int GetPlayTime()
    {
        return (int)playTime;
    }

    public void UpdateDisplay()
    {
        // During the fever-time item the count shows as unlimited; otherwise it shows the held
        // time items.
        if (Singleton<GameManager>.instance.IsFeverTimeItem == true)
        {
            itemCount.text = "∞";
        }
        else
        {
            itemCount.text = Singleton<GameManager>.instance.TimerCount.ToString();
        }
    }

    

    /// <summary>
    /// Blinks the plus button and the item count every half second until flicker is cleared or the
    /// time runs out, then leaves both shown.
    /// </summary>
    IEnumerator FlickerPlusButton()
    {
        flicker = true;
        Image plusImage = button.GetComponent<Image>();
		yield return new WaitForSeconds(0.5f);
		bool visible = true;
        while (flicker == true && 0 < curCount)
        {
            // While stopped, the button is forced visible and the loop waits frame by frame until
            // play resumes.
            if (stopped == true)
            {
                if (visible == false)
                {
                    plusImage.color = new Color(1f, 1f, 1f, 1f);
                    itemCount.transform.parent.gameObject.SetActive(true);
                    visible = true;
                }
                while (stopped == true)
                {
                    yield return null;
                }
            }

            yield return new WaitForSeconds(0.5f);
            // With under one second left, visible is forced false so that the else branch shows
            // the button on every tick, holding it steady instead of blinking.
            if (curCount < 1f)
            {
                visible = false;
            }
            if (visible == true)
            {
                plusImage.color = new Color(1f, 1f, 1f, 0f);
                itemCount.transform.parent.gameObject.SetActive(false);
                visible = false;
            }
            else
            {
                plusImage.color = new Color(1f, 1f, 1f, 1f);
                itemCount.transform.parent.gameObject.SetActive(true);
                visible = true;
            }
        }

        plusImage.color = new Color(1f, 1f, 1f, 1f);
        itemCount.transform.parent.gameObject.SetActive(true);
    }
}
