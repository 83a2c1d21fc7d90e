/*
 * Places the player's profile marker on the stage map at the button of the highest played stage,
 * clamped to 0 to 99. When GameManager has reserved a move, LocateProfile starts the marker one
 * stage back, hides the lobby UI behind a touch blocker and slides it to the next button over one
 * second. It can then load that stage. The Facebook handlers only hide the Facebook thumbnail;
 * FacebookLogin first checks server and network state.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ProfileControl : MonoBehaviour
{
    [SerializeField]
    private RawImage thumbnail_;
    [SerializeField]
    private Texture offlineThumbnail_;
    [SerializeField]
    private GameObject facebookThumbnail_;
    [SerializeField]
    private GameObject lobbyUI;
    [SerializeField]
    private GameObject touchPrevent;

    /// <summary>
    /// Static handle set in Awake; with several instances it refers to the last one awakened.
    /// </summary>
    public static ProfileControl SP;

    void Awake()
    {
        SP = this;
    }

    void Start()
    {
        Debug.logger.Log(DTAG.START, "ProfileControl");
    }

    public void StartLocate()
    {
        StartCoroutine(LocateProfile());
    }

    IEnumerator LocateProfile()
    {
        StartSetProfile();

        int highestIndex = DataBank.GetPlayHighestStage();

        if (highestIndex == -1)
        {
            highestIndex = 99;
        }

        // Example: a highest index of 10 with a reserved move starts the marker at button 9 and
        // slides it to 10; without a reserved move it stays at 10.
        int currentIndex = Singleton<GameManager>.instance.ReservedMovingProfile ? (highestIndex - 1) : highestIndex;

        currentIndex = Mathf.Max(0, currentIndex);
        currentIndex = Mathf.Min(99, currentIndex);

        Vector3 curPos = StageButtonControl.SP.GetButtonLocalPosition(currentIndex);
        transform.localPosition = curPos;

        // Do Next
        if (Singleton<GameManager>.instance.ReservedMovingProfile)
        {
            // The flag is cleared before any wait, so a later call does not repeat the move.
            Singleton<GameManager>.instance.ReservedMovingProfile = false;

            lobbyUI.SetActive(false);
            touchPrevent.SetActive(true);

            int nextIndex = currentIndex + 1;
            // Stage info is addressed one above the button index, so button 10's stage is looked
            // up as 11. If none exists the marker stays put and the UI is restored at once.
            if (StageInfoList.SP.isExistInfo(nextIndex + 1))
            {
                StageButtonControl.SP.ShowOpenParticle(currentIndex);
                yield return new WaitForSeconds(0.75f);

                Vector3 nextPos = StageButtonControl.SP.GetButtonLocalPosition(nextIndex);

                float time = 0;
                float timeToMove = 1.0f;
                while (time < 1.0f)
                {
                    // Vector3.Lerp clamps its parameter, so the overshoot on the last frame still
                    // ends exactly at nextPos.
                    time += Time.deltaTime / timeToMove;
                    transform.localPosition = Vector3.Lerp(curPos, nextPos, time);
                    yield return null;
                }

                if (Singleton<GameManager>.instance.ReservedLoadingNextStage)
                {
                    yield return new WaitForSeconds(1.25f);

                    StageInitialInfo stageInfo = StageInfoList.SP.GetStageInfo(nextIndex + 1);
                    if (stageInfo != null)
                    {
                        // The load flag is cleared only when the stage info is found.
                        Singleton<GameManager>.instance.ReservedLoadingNextStage = false;
                        StageSceneUI.SP.LoadGameScene(stageInfo);
                    }
                }
            }

            lobbyUI.SetActive(true);
            touchPrevent.SetActive(false);
        }
    }

    void StartSetProfile()
    {
        SetFacebookThumbnailVisible(false);
    }

    IEnumerator SetProfile()
    {
        Debug.logger.Log("ProfileControl => SetProfile");

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            yield return new WaitForSeconds(1.0f);
            this.StartSetProfile();
            yield break;
        }

        SetFacebookThumbnailVisible(false);
    }

    public void FacebookLogin()
    {
        if (!Singleton<ServerManager>.instance.Initialized() ||
            Application.internetReachability == NetworkReachability.NotReachable)
        {
            Singleton<PopupManager>.instance.OpenMessage(Singleton<DataManager>.instance.GetVaule("alert_offline"),
                Singleton<PopupManager>.instance.CloseLastPopup);
            return;
        }

        if (!Singleton<ServerManager>.instance.IsFacebookLoggedIn())
        {
            Singleton<ServerManager>.instance.FacebookLogin();
        }

        SetFacebookThumbnailVisible(false);
    }

    private void SetFacebookThumbnailVisible(bool visible)
    {
        facebookThumbnail_.SetActive(visible);
    }

    public void onLinkFacebook()
    {
        StartSetProfile();
    }

    public void errorLinkFacebook(object data)
    {
        StartSetProfile();
    }

    public void onUnlinkFacebook()
    {
        StartSetProfile();
    }

    public void RelocateProfile()
    {
        int highestIndex = DataBank.GetPlayHighestStage();
        // Unlike LocateProfile, a -1 result is clamped to 0 here.
        highestIndex = Mathf.Max(0, highestIndex);
        highestIndex = Mathf.Min(99, highestIndex);

        transform.localPosition = StageButtonControl.SP.GetButtonLocalPosition(highestIndex);
    }
}
