using UnityEngine;

/// <summary>
/// Which cut scenes were played, kept in PlayerPrefs ("cutScenePlayed" + cut scene index).
/// </summary>
public static class CutSceneManager
{
    static readonly string CUT_SCENE_PLAYED_KEY = "cutScenePlayed";

    /// <summary>
    /// Stages per chapter: a chapter's start scene comes with its first stage, its end scene with
    /// its last.
    /// </summary>
    static readonly int CHAPTER_STAGE_COUNT = 10;

    public static bool IsCutScenePlayed(EnumClass.EnumCutScene cutScene)
    {
        return PlayerPrefs.GetInt(CUT_SCENE_PLAYED_KEY + (int)cutScene) == 1;
    }

    public static void SetCutScenePlayed(EnumClass.EnumCutScene cutScene)
    {
        PlayerPrefs.SetInt(CUT_SCENE_PLAYED_KEY + (int)cutScene, 1);
    }

    /// <summary>
    /// A cleared stage means its chapter's start scene was seen, and its chapter's end scene too
    /// when it is the chapter's last stage.
    /// </summary>
    public static void SetCutScenePlayed(int stageNumber)
    {
        int chapter = (stageNumber - 1) / CHAPTER_STAGE_COUNT;
        EnumClass.EnumCutScene chapterStart = EnumClass.EnumCutScene.chapterStart01 + chapter * 2;
        if (EnumClass.EnumCutScene.chapterStart10 < chapterStart)
            return;

        SetCutScenePlayed(chapterStart);
        if (stageNumber % CHAPTER_STAGE_COUNT == 0)
            SetCutScenePlayed(chapterStart + 1);
    }

    public static void InitCutScenePlayed()
    {
        for (EnumClass.EnumCutScene cutScene = EnumClass.EnumCutScene.opening; cutScene <= EnumClass.EnumCutScene.ending; cutScene++)
            PlayerPrefs.SetInt(CUT_SCENE_PLAYED_KEY + (int)cutScene, 0);
    }
}
