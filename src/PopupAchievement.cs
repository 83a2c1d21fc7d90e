/*
 * Builds the achievement popup's rows and switches between its two tabs. Init reads both new
 * badges from GameManager, builds every row, then shows the challenge tab, which clears that tab's
 * badge right away. Each row goes through AddItem into items_, so UpdateDisplay can destroy them
 * all and rebuild them from the current AchievementDataList. The tab buttons go through SelectTab,
 * which moves the tab controller and plays the button sound before showing the tab; opening the
 * popup shows the first tab without either.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// The achievements of AchievementDataList, one row each: the challenge group's rows
/// (AchievementChallengeItem) on the first tab, the progress group's (AchievementProgressItem) on
/// the second. A row shows the first step not yet claimed: its goal, the count so far and its
/// reward, or complete once every step is claimed. Opening a tab clears its new badge. A claim's
/// answer updates the display, which builds the rows again.
/// </summary>
public class PopupAchievement : PopupNormal
{
    [SerializeField]
    protected TabButtonController tabButtonController_;
    [SerializeField]
    protected TextMeshProUGUI tabButtonText01_;
    [SerializeField]
    protected TextMeshProUGUI tabButtonText02_;

    [SerializeField]
    private GameObject challengeGameObject_;
    [SerializeField]
    private GameObject progressGameObject_;
    [SerializeField]
    private Image challengeNewIcon_;
    [SerializeField]
    private Image progressNewIcon_;

    [SerializeField]
    private GameObject challengeItem_;
    [SerializeField]
    private GameObject progressItem_;

    /// <summary>
    /// Every row of both tabs that AddItem created, kept so that UpdateDisplay can destroy them.
    /// </summary>
    private List<GameObject> items_ = new List<GameObject>();

    /// <summary>
    /// Opens on the challenge tab.
    /// </summary>
    public override bool Init(Metadata metadata)
    {
        // On false the popup is not built; PopupManager.Open then closes it.
        if (base.Init(metadata) == false)
            return false;

        // Both badges are read before ShowTab, because ShowTab turns off the badge of the tab it
        // shows.
        challengeNewIcon_.enabled = GameManager.instance.IsNewAchievement(GameManager.EnumAchievementNewIconType.challenge);
        progressNewIcon_.enabled = GameManager.instance.IsNewAchievement(GameManager.EnumAchievementNewIconType.progress);
        AddItems();
        // ShowTab rather than SelectTab, so opening plays no sound and leaves the tab controller
        // as it is.
        ShowTab(GameManager.EnumAchievementNewIconType.challenge);
        return true;
    }

    public override void UpdateDisplay()
    {
        foreach (GameObject item in items_)
            Destroy(item);
        items_.Clear();
        AddItems();
    }

    private void AddItems()
    {
        foreach (AchievementData data in Singleton<AchievementDataList>.instance.achievementDataList_)
        {
            AchievementInfomation[] steps = data.achievementInfomation_;
            // The index of the first step not yet claimed, or -1 once every step is claimed. For
            // statuses Claimed, Claimed, other, step is 2; when all are Claimed, the last step is
            // shown instead.
            int step = Array.FindIndex(steps, info => info.status_ != Server.AchieveStatus.Claimed);
            bool isComplete = step < 0;
            AchievementInfomation information = steps[isComplete ? steps.Length - 1 : step];

            string type = data.achievementType_.ToString();
            string title = DataManager.instance.GetVaule("name_" + type);
            // The description's placeholder takes the chosen step's goal, not the current count.
            string message = string.Format(DataManager.instance.GetVaule("desc_" + type), information.completeCount_);
            // Progress is capped at the goal, so a count of 12 against a goal of 10 shows 10.
            int count = Mathf.Min(data.Count, information.completeCount_);

            if (data.achievementGroup_ == EnumClass.AchievementGroup.challenge)
            {
                AchievementChallengeItem item = AddItem(challengeItem_, challengeGameObject_).GetComponent<AchievementChallengeItem>();
                item.AchievementType = type;
                item.Title = title;
                item.Message = message;
                // A finished challenge row gets no step, reward or progress values.
                if (isComplete)
                {
                    item.IsComplete = true;
                    continue;
                }
                item.CurrentStep = step;
                item.RewardCount = information.rewardCount_.ToString();
                item.SetProgressCount(count, information.completeCount_);
            }
            else
            {
                AchievementProgressItem item = AddItem(progressItem_, progressGameObject_).GetComponent<AchievementProgressItem>();
                item.AchievementType = type;
                item.Title = title;
                item.Message = message;
                item.RewardCount = information.rewardCount_.ToString();
                // Claimable once the capped count reaches the goal, so 10 of 10 gives true.
                item.IsCompletePossible = count == information.completeCount_;
                item.IsComplete = isComplete;
            }
        }
    }

    private GameObject AddItem(GameObject prefab, GameObject tab)
    {
        // Instantiated without a parent; SetParent keeps the world transform, so scale and
        // position are reset afterwards.
        Transform item = Instantiate(prefab).transform;
        item.SetParent(tab.transform);
        item.localScale = Vector3.one;
        item.localPosition = Vector3.zero;
        items_.Add(item.gameObject);
        return item.gameObject;
    }

    /// <summary>
    /// The challenge tab.
    /// </summary>
    public void TouchTabButton01()
    {
        SelectTab(GameManager.EnumAchievementNewIconType.challenge);
    }

    /// <summary>
    /// The progress tab.
    /// </summary>
    public void TouchTabButton02()
    {
        SelectTab(GameManager.EnumAchievementNewIconType.progress);
    }

    private void SelectTab(GameManager.EnumAchievementNewIconType tab)
    {
        // The enum's integer value is also the button's index in tabButtonController_.
        tabButtonController_.SelectTabButton((int)tab);
        SoundManager.instance.PlaySound(EnumClass.EffectSound.ui_button, 1f, EnumClass.SoundChannel.System);
        ShowTab(tab);
    }

    private void ShowTab(GameManager.EnumAchievementNewIconType tab)
    {
        challengeGameObject_.SetActive(tab == GameManager.EnumAchievementNewIconType.challenge);
        progressGameObject_.SetActive(tab == GameManager.EnumAchievementNewIconType.progress);

        Image newIcon = tab == GameManager.EnumAchievementNewIconType.challenge ? challengeNewIcon_ : progressNewIcon_;
        // Only the shown tab's badge is cleared, both in GameManager and on screen; a badge that
        // is already off is skipped.
        if (newIcon.enabled)
        {
            GameManager.instance.SetNewAchievement(tab, GameManager.EnumNewIcon.newIconOff);
            newIcon.enabled = false;
        }
    }
}
