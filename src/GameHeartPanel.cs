/*
 * Shows the player's hearts as a row of Images whose fill reflects whole and half hearts, and
 * animates spending one. UpdateHeart is registered with UIManager in Start and removed in
 * OnDestroy, so it repaints whenever that manager asks. ConsumeHeart drains fill from the
 * rightmost occupied slot while a separate flying heart moves to the point set through
 * FlyingHeartArival and then fades out. CheckHeartLack chooses, after a short delay, between a
 * trial tutorial and an ad offer when hearts run low.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class GameHeartPanel : MonoBehaviour
{
    [SerializeField]
    protected Image[] heartImageArray_;
    [SerializeField]
    protected GameObject heartPluseButton;
    [SerializeField]
    protected Image flyingHeart;

    public static GameHeartPanel SP;

    Vector3 flyingHeartArival;
    public Vector3 FlyingHeartArival { set { flyingHeartArival = value; } }

    void Awake()
    {
        SP = this;
    }

    void Start()
    {
        Singleton<UIManager>.instance.AddUpdateDisplay(UpdateDisplay);
        UpdateDisplay();
    }

    void OnDestroy()
    {
        if (Singleton<UIManager>.instance == null)
            return;
        Singleton<UIManager>.instance.RemoveUpdateDisplay(UpdateDisplay);
    }

    public void CheckHeartLack()
    {
        // Counts as lacking at zero or below, or below one heart without a fixed-term item,
        // because with that item ReduceHeart spends only half a heart.
        bool isHeartLack = false;
        if (Singleton<GameManager>.instance.HeartCount <= 0f)
            isHeartLack = true;
        else if (Singleton<GameManager>.instance.HeartCount < 1f)
		{
			if (!Singleton<GameManager>.instance.IsFixedTermItem)
                isHeartLack = true;
        }
        if (isHeartLack)
        {
            bool willShowTutorial = false;
            if (!GameTutorial.SP.IsTutorialShown()
                && DataBank.IsTrialVisibleUser()
                && !TutorialManager.IsTutorialPlayed(TutorialManager.TutorialKind.TrialHeart))
                willShowTutorial = true;

            // The tutorial takes priority, and the ad popup opens only when the server reports
            // that ads can be watched.
            if (willShowTutorial)
                Invoke("ShowTrialTutorial", 0.1f);
            else if (Singleton<ServerManager>.instance.cWatchableAds == EnumClass.AdsWatchable.can)
                Invoke("ShowAdsPopupForHeart", 0.1f);
        }
    }

    void ShowTrialTutorial()
    {
        TutorialManager.ShowTutorial(TutorialManager.TutorialKind.TrialHeart, 0, transform.Find("TutPos").position);
    }

    void ShowAdsPopupForHeart()
    {
        Singleton<PopupManager>.instance.OpenBenefitADS(EnumClass.BenefitAdsType.heart);
    }

    public void UpdateDisplay()
    {
        UpdateHeart();
    }

    private void UpdateHeart()
    {
        float countHeart = Singleton<GameManager>.instance.HeartCount;
        
        // flyingHeart의 원래 fill방향은 오른쪽으로 줄어드는 방향(1)임.
        // 기간제 아이템일 경우 방향 좌우를 바꿔줌(0)
        if (0f < countHeart)
        {
            // This is the index of the last occupied slot: 3 hearts give (int)2.5 = 2, and 2.5
            // hearts give (int)2.0 = 2.
            flyingHeart.transform.position = heartImageArray_[(int)(countHeart-0.5f)].transform.position;
            flyingHeart.fillAmount = 1f;
        }

        if (Singleton<GameManager>.instance.HEART_COUNT_MAX <= countHeart)  // 최대 하트 보유일 경우
        {
            for (int iPos = 0; iPos < heartImageArray_.Length; ++iPos)
            {
                heartImageArray_[iPos].enabled = true;
                heartImageArray_[iPos].fillAmount = 1;
            }
            
            if (Singleton<GameManager>.instance.IsFixedTermItem)    // 기간제 아이템에 해당할 경우
            {
                flyingHeart.fillOrigin = 1;
                flyingHeart.fillAmount = 0.5f;
            }
        }
        else
        {
            for (int iPos = 0; iPos < heartImageArray_.Length; ++iPos)
                heartImageArray_[iPos].enabled = false;

            int i = 0;
            // This is true for a half heart, since 2.5*10 % 10 is 5.
            if ((countHeart * 10 % 10) > 0)
            {
                // With 2.5 hearts, i runs through 0 and 1 while i < 1.5, which leaves i at 2 for
                // the half-filled slot below.
                for (i = 0; i < countHeart - 1; ++i)
                {
                    heartImageArray_[i].enabled = true;
                    heartImageArray_[i].fillAmount = 1;
                }

                heartImageArray_[i].enabled = true;
                heartImageArray_[i].fillAmount = 0.5f;

                // 기간제 아이템에 해당할 경우
                if (Singleton<GameManager>.instance.IsFixedTermItem)    // 기간제 아이템에 해당할 경우
                {
                    flyingHeart.fillOrigin = 0;
                    flyingHeart.fillAmount = 0.5f;
                }
            }
            else
            {
                // With a whole count such as 2, slots 0 and 1 are filled, and a count of 0 shows
                // none.
                for (i = 0; i < countHeart; ++i)
                {
                    heartImageArray_[i].enabled = true;
                    heartImageArray_[i].fillAmount = 1;
                }

                if (Singleton<GameManager>.instance.IsFixedTermItem)    // 기간제 아이템에 해당할 경우
                {
                    flyingHeart.fillOrigin = 1;
                    flyingHeart.fillAmount = 0.5f;
                }
            }
        }

        // A fever-time item overrides any half fill set above.
        if (Singleton<GameManager>.instance.IsFeverTimeItem)
            flyingHeart.fillAmount = 1;
    }

    public void ShowHeartChargingPopup()
    {
        Singleton<PopupManager>.instance.OpenHeartCharging();
    }

    public void ConsumeHeart()
    {
        StartCoroutine(ReduceHeart());
    }

    IEnumerator ReduceHeart()
    {
        // The plus button is hidden here and is not shown again anywhere in this coroutine.
        heartPluseButton.SetActive(false);

        // The cast truncates toward zero, so every count from 0 up to just under 1.5 gives index
        // 0, and only a count below -0.5 gives a negative index.
        int index = (int)(Singleton<GameManager>.instance.HeartCount - 0.5f);
        if (index < 0)
            yield break;
        Image heart = heartImageArray_[index];
        float consumeAmount = (!Singleton<GameManager>.instance.IsFixedTermItem) ? 1f : 0.5f;
        float consumeRemain = consumeAmount;
        float timeToReduce = 0.5f;

        Vector3 flyingHeartStart = flyingHeart.transform.position;
        // Keeps the start's depth so the flight stays in the same plane as the hearts.
        flyingHeartArival = new Vector3(flyingHeartArival.x, flyingHeartArival.y, flyingHeartStart.z);
        float flyingTime = 0f;

        while (0 < consumeRemain)
        {
            yield return null;

            // Drains consumeAmount over timeToReduce, so a full heart loses about 1/30 per frame
            // at 60 fps. Any overshoot on the final frame is trimmed off.
            float reduce = Time.deltaTime * (consumeAmount) / timeToReduce;
            consumeRemain -= reduce;
            if (consumeRemain < 0)
            {
                reduce += consumeRemain;
                consumeRemain = 0f;
            }

            if (!Singleton<GameManager>.instance.IsFeverTimeItem)
            {
                float remain = heart.fillAmount - reduce;
                heart.fillAmount = remain;
                if (remain <= 0f)
                {
                    heart.fillAmount = 0f;
                    if (0f < consumeRemain)
                    {
                        // When a slot empties mid-drain, the negative leftover is carried into the
                        // previous slot. For example, a half heart drained by 1 passes the
                        // remaining half to its left neighbour.
                        heart = heartImageArray_[index - 1];
                        heart.fillAmount += remain;
                    }
                }
            }

            // 날아가는 하트 액션
            flyingTime += Time.deltaTime / timeToReduce;
            // flyingTime also gains 1 per timeToReduce, so the flight finishes with the drain, and
            // Lerp clamps the value at 1.
            flyingHeart.transform.position = Vector3.Lerp(flyingHeartStart, flyingHeartArival, flyingTime);
        }

        while (0f < flyingHeart.color.a)
        {
            yield return null;

            float a = flyingHeart.color.a;
            // Fades at 2 alpha per second, which takes about 0.5 s, and resets the tint to white.
            a -= Time.deltaTime * 2;
            if (a < 0f)
                a = 0f;
            flyingHeart.color = new Color(1, 1, 1, a);
        }
    }
}
