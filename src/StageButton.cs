using System.Collections.Generic;
using UnityEngine;
using TMPro;

/// <summary>
/// One stage button on the lobby map. StageButtonControl makes one per "LobbyStage" marker and
/// gives it its zero-based stage index; a tap on a selectable button starts that stage.
/// </summary>
public class StageButton : MonoBehaviour
{
    /// <summary>
    /// Whether a tap starts the stage: a played or opened stage, or any stage in design-test mode.
    /// Set by StageButtonControl.Initilaize.
    /// </summary>
    public bool selectable;
    /// <summary>
    /// Sends the stage to the stress-test scene instead of the game scene.
    /// </summary>
    public bool stressTest;

    [SerializeField]
    private TextMeshProUGUI numberText_;
    [SerializeField]
    private GameObject lock_;
    /// <summary>
    /// Star marks in order; the first starCount are shown.
    /// </summary>
    [SerializeField]
    private List<GameObject> stars_;

    private int stageIndex_ = -1;

    /// <summary>
    /// Zero-based, as GameManager.FinallySelectedStage and DataBank's stage list count.
    /// </summary>
    public int StageIndex
    {
        get { return stageIndex_; }
    }

    /// <summary>
    /// Shows the stage number, the lock when the stage cannot be selected, and the stars earned.
    /// </summary>
    public void Initialize(int stageIndex, bool isSelectable, int starCount)
    {
        stageIndex_ = stageIndex;
        selectable = isSelectable;

        numberText_.text = (stageIndex + 1).ToString();
        lock_.SetActive(!isSelectable);
        for (int i = 0; i < stars_.Count; i++)
        {
            stars_[i].SetActive(i < starCount);
        }
    }

    /// <summary>
    /// The button's OnClick. A locked stage only clicks.
    /// </summary>
    public void TouchButton()
    {
        Singleton<SoundManager>.instance.PlaySound(EnumClass.EffectSound.ui_button, 1f, EnumClass.SoundChannel.System);

        if (!selectable)
        {
            return;
        }

        if (stressTest)
        {
            LoadStressScene();
        }
        else
        {
            LoadGameScene();
        }
    }

    public void LoadGameScene()
    {
        StageInitialInfo stageInfo = GetStageInfo();
        if (stageInfo == null)
        {
            return;
        }

        // Remembered so the map opens on this stage when the player comes back.
        Singleton<GameManager>.instance.FinallySelectedStage = stageIndex_;
        StageSceneUI.SP.LoadGameScene(stageInfo);
    }

    public void LoadStressScene()
    {
        StageInitialInfo stageInfo = GetStageInfo();
        if (stageInfo == null)
        {
            return;
        }

        Singleton<GameManager>.instance.FinallySelectedStage = stageIndex_;
        StageSceneUI.SP.LoadStressScene(stageInfo);
    }

    /// <summary>
    /// The stage definition of this button; StageInfoList numbers stages from 1.
    /// </summary>
    private StageInitialInfo GetStageInfo()
    {
        if (stageIndex_ < 0 || StageInfoList.SP == null)
        {
            return null;
        }

        return StageInfoList.SP.GetStageInfo(stageIndex_ + 1);
    }
}
