using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays the stage buttons over the lobby map, one per "LobbyStage" marker, in the same UI space as
/// the chapter notices and the player's marker (ProfileControl, FriendProfilesControl), and sets
/// which stages can be selected.
/// </summary>
public class StageButtonControl : MonoBehaviour
{
    public static StageButtonControl SP;

    /// <summary>
    /// Prefab of one button; it must carry a StageButton. Clones are made children of this object.
    /// </summary>
    [SerializeField]
    private GameObject stageButtonPrefab_;
    /// <summary>
    /// The "stage opened" effect, a child of this object moved onto the opened button.
    /// </summary>
    [SerializeField]
    private ParticleSystem openParticle_;

    private List<StageButton> buttonList_ = new List<StageButton>();
    private Vector3 firstButtonPosition_;

    /// <summary>
    /// Screen position of the first stage's marker, as placed by Initilaize.
    /// </summary>
    public Vector3 FirstButtonPosition
    {
        get { return firstButtonPosition_; }
    }

    void Awake()
    {
        SP = this;
    }

    /// <summary>
    /// Called by StageMap.Initialize while the map is still at its start position, like
    /// StageNoticeControl.Initilaize: each button goes to the canvas position of its marker.
    /// A stage can be selected when its definition exists and it has been reached (every stage
    /// up to the highest one played, all of them once the last is cleared), or in design-test mode.
    /// </summary>
    public void Initilaize()
    {
        Transform[] markers = StageMap.SP.StageButtonPositionArray;
        int highestIndex = DataBank.GetPlayHighestStage();
        bool designTest = Singleton<ModeManager>.instance.CurrentMode == ModeManager.PlayMode.DesignTest;

        for (int i = 0; i < markers.Length; ++i)
        {
            if (buttonList_.Count <= i)
            {
                buttonList_.Add(CreateButton(i));
            }

            StageButton button = buttonList_[i];
            Vector3 pos = StageMap.SP.WorldToCanvas(markers[i].position);
            RectTransform rect = button.transform as RectTransform;
            if (rect != null)
            {
                rect.anchoredPosition3D = new Vector3(pos.x, pos.y, 0.0f);
            }
            else
            {
                button.transform.localPosition = new Vector3(pos.x, pos.y, 0.0f);
            }

            StageInitialInfo stageInfo = (StageInfoList.SP != null) ? StageInfoList.SP.GetStageInfo(i + 1) : null;
            bool reached = designTest || highestIndex == -1 || i <= highestIndex;
            button.Initialize(i, stageInfo != null && reached, GetStarCount(i, stageInfo));
        }

        if (0 < markers.Length)
        {
            Vector3 viewport = Camera.main.WorldToViewportPoint(markers[0].position);
            firstButtonPosition_ = new Vector3(viewport.x * Screen.width, viewport.y * Screen.height, 0.0f);
        }
    }

    /// <summary>
    /// Local position of a button (zero-based index) under this object; indexes past the last
    /// button give the last one.
    /// </summary>
    public Vector3 GetButtonLocalPosition(int index)
    {
        if (buttonList_.Count == 0)
        {
            return Vector3.zero;
        }

        index = Mathf.Max(0, Mathf.Min(buttonList_.Count - 1, index));
        return buttonList_[index].transform.localPosition;
    }

    /// <summary>
    /// Plays the "stage opened" effect and sound at a button (zero-based index).
    /// </summary>
    public void ShowOpenParticle(int index)
    {
        openParticle_.transform.localPosition = GetButtonLocalPosition(index);
        openParticle_.Play();
        Singleton<SoundManager>.instance.PlaySound(EnumClass.EffectSound.ui_unlock, 1f, EnumClass.SoundChannel.System);
    }

    /// <summary>
    /// Taps the button of a stage (1-based): what the OnClick of that button does, for a host
    /// that reaches handlers by type rather than by button.
    /// </summary>
    public void TouchStageButton(int stageNumber)
    {
        if (stageNumber < 1 || buttonList_.Count < stageNumber)
        {
            return;
        }

        buttonList_[stageNumber - 1].TouchButton();
    }

    private StageButton CreateButton(int index)
    {
        GameObject obj = Instantiate(stageButtonPrefab_);
        obj.name = "StageButton" + (index + 1).ToString("D3");
        obj.tag = "StageButton";
        obj.transform.SetParent(transform, false);
        obj.transform.localScale = Vector3.one;
        obj.SetActive(true);

        return obj.GetComponent<StageButton>();
    }

    /// <summary>
    /// Stars for the best score saved for a stage that has been played; 0 otherwise.
    /// </summary>
    private int GetStarCount(int index, StageInitialInfo stageInfo)
    {
        if (stageInfo == null || DataBank.stageDatas.Count <= index)
        {
            return 0;
        }

        return stageInfo.stageInfoBundle.GetStarCount(DataBank.stageDatas[index].cBestScore);
    }
}
