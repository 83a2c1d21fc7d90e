using UnityEngine;

/// <summary>
/// Carries the chosen stage into the game scene: it is kept across scene loads.
/// </summary>
public class StageInfoSender : MonoBehaviour
{
    public static StageInfoSender SP;

    private StageInfoBundle stageInfoBundle_;

    void Awake()
    {
        SP = this;
        DontDestroyOnLoad(gameObject);
    }

    public void SetStageInfoBundle(StageInfoBundle bundle)
    {
        stageInfoBundle_ = bundle;
    }

    public StageInfoBundle GetStageInfoBundle()
    {
        return stageInfoBundle_;
    }

    public int GetStageNumber()
    {
        return stageInfoBundle_.stageNumber;
    }
}
