/*
 * Tracks which tutorial steps have been seen. Each TutorialKind is a bundle with a fixed number of
 * steps in a static table, and a bundle is saved to PlayerPrefs as played once its last step is
 * marked done. ShowTutorial records the shown step as current, and SetCurrentTutorialDone marks
 * that step and then clears it, so a step must be shown before it can be completed.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialManager : Singleton<TutorialManager> {

    /// <summary>
    /// Enum order must match the rows of the step table and the PlayerPrefs key indexes.
    /// </summary>
    public enum TutorialKind
    {
        Summon, TimeOut, Posion,  Equip, Skill, MissItem, Boss, StageFail, RecoverHP, TrialHeart, TrialRevive, TrialTime
    }

    /// <summary>
    /// A value of -1 in either field means no step is waiting to be completed.
    /// </summary>
    static int currentBundle = -1;
    static int currentOrder = -1;
    private static List<int[]> tutorialOnOff;

    static readonly string TUTORIAL_PLAYED_KEY = "tutorialPlayed";
    static public readonly int TUTORIAL_COUNT_MAX = 12; //튜토리얼 개수.

    static bool openingCutSceneReserved;
    static public bool cOpeningCutSceneReserved
    {
        get { return openingCutSceneReserved; }
        set { openingCutSceneReserved = value; }
    }

    void Awake()
    {
    
        SettingTutorialOnOff();
    }
    public static bool ShowTutorial(TutorialManager.TutorialKind bundle, int orderIndex, Vector3 position = default(Vector3), Transform highlightUi = null)
    {
        if (GameTutorial.SP == null)
            return false;

        // Step keys are one-based, so Summon with orderIndex 0 asks for Summon_1.
        bool shown = GameTutorial.SP.ShowTutorial(string.Format("{0}_{1}", bundle.ToString(), (orderIndex + 1)), position, highlightUi);

        if (!shown)
            return shown;

        currentBundle = (int)bundle;
        currentOrder = orderIndex;

        SoundManager.instance.PlaySound(EnumClass.EffectSound.ui_alert, 1f, EnumClass.SoundChannel.System);

        return shown;
    }


    public static void SetCurrentTutorialDone()
    {
        if (currentBundle == -1 || currentOrder == -1)
            return;

		// Marks the step done in memory only; PlayerPrefs is written only when this is the
		// bundle's last step.
		tutorialOnOff[currentBundle][currentOrder] = 1;

        // Skill is a four-step bundle, so finishing its orderIndex 3 saves the whole bundle as
        // played.
        if (currentOrder == tutorialOnOff[currentBundle].Length - 1)
            SetTutorialPlayed(currentBundle);

        currentBundle = -1;
        currentOrder = -1;
    }

    public static void InitTutorialPlayed()
    {
        for (int i = 0; i < TUTORIAL_COUNT_MAX; ++i)
            PlayerPrefs.SetInt(TUTORIAL_PLAYED_KEY + i, 0);

        SettingTutorialOnOff();
    }

    /// <summary>
    /// 튜토리얼 고유번호 부여해주기
    /// </summary>
    static public void SettingTutorialOnOff()
    { 
        List<int[]> list = new List<int[]>();
        // Holds one row per TutorialKind in enum order, and each row's length is the number of
        // steps; Summon has six steps and TimeOut one.
        list.Add(new int[] { 0, 0, 0, 0, 0, 0 });
        list.Add(new int[] { 0 });
        list.Add(new int[] { 0, 0, 0, 0 });
        list.Add(new int[] { 0, 0, 0 });
        list.Add(new int[] { 0, 0, 0, 0 });
        list.Add(new int[] { 0 });
        list.Add(new int[] { 0, 0 });
        list.Add(new int[] { 0 });
        list.Add(new int[] { 0 });
        list.Add(new int[] { 0, 0, 0 });
        list.Add(new int[] { 0 });
	    list.Add(new int[] { 0 });

        tutorialOnOff = list;
        //튜토리얼 다 봤으면 다본 것으로 처리
        for (int i = 0; i < TUTORIAL_COUNT_MAX; ++i)
        {
            // A played bundle gets all its steps set to 1, so saved progress only survives at the
            // bundle level.
            if (IsTutorialPlayed(i))
            {
                for (int j = 0; j < tutorialOnOff[i].Length; j++)
                {
                    tutorialOnOff[i][j] = 1;
                }
            }
        }

        currentBundle = -1;
        currentOrder = -1;
    }

    public static void SetTutorialPlayed(TutorialKind kind)
    {
        PlayerPrefs.SetInt(TUTORIAL_PLAYED_KEY + ((int)kind), 1);
    }

    public static void SetTutorialPlayed(int index)
    {
        PlayerPrefs.SetInt(TUTORIAL_PLAYED_KEY + (index), 1);
    }

    static bool IsTutorialPlayed(int index)
    {
        // A missing key is created as 0 and reported as not played.
        if (PlayerPrefs.HasKey(TUTORIAL_PLAYED_KEY + index) == false)
        {
            PlayerPrefs.SetInt(TUTORIAL_PLAYED_KEY + index, 0);
            return false;
        }
        // Any nonzero stored value counts as played.
        return System.Convert.ToBoolean(PlayerPrefs.GetInt(TUTORIAL_PLAYED_KEY + index));
    }

    public static bool IsTutorialPlayed(TutorialKind kind)
    {
        return IsTutorialPlayed((int)kind);
    }
}
