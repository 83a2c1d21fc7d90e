using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The stage definitions (Resources/StageInfoList): one child "StageInfo0001", "StageInfo0002",
/// ... with a StageInitialInfo per stage. Kept across scene loads from LevelDesign on.
/// </summary>
public class StageInfoList : MonoBehaviour
{
    public static StageInfoList SP;

    private readonly List<StageInitialInfo> stageInfos_ = new List<StageInitialInfo>();

    void Awake()
    {
        SP = this;
        DontDestroyOnLoad(gameObject);

        TextAsset asset = Resources.Load<TextAsset>("StageInfoList");
        foreach (StageInfoBundle bundle in JsonManager.JsonDeserialize<StageInfoBundle[]>(asset.text))
        {
            // The stage's data is in place before its Awake, as a scene's data would be.
            GameObject stage = new GameObject(string.Format("StageInfo{0:0000}", bundle.stageNumber));
            stage.SetActive(false);
            stage.transform.SetParent(transform, false);
            StageInitialInfo stageInfo = stage.AddComponent<StageInitialInfo>();
            stageInfo.stageInfoBundle = bundle;
            stage.SetActive(true);
            stageInfos_.Add(stageInfo);
        }
    }

    public StageInitialInfo GetStageInfo(string stageName)
    {
        return stageInfos_.Find(stageInfo => stageInfo.name == stageName);
    }

    /// <summary>
    /// Stages are numbered from 1; null when there is no such stage.
    /// </summary>
    public StageInitialInfo GetStageInfo(int stageNumber)
    {
        return stageInfos_.Find(stageInfo => stageInfo.stageInfoBundle.stageNumber == stageNumber);
    }

    public bool isExistInfo(int stageNumber)
    {
        return GetStageInfo(stageNumber) != null;
    }
}
