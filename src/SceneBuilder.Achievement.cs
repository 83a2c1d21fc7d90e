/*
 * Builds the achievements popup and the roster popup from Resources prefabs, adding their
 * components and storing the item prefabs they use in their fields by name. AchievementPrefabs
 * calls the two item builders, which add stars or panels and hide them through HidePanels; the
 * list returned holds only the two popup roots, not the item prefabs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneBuilder
{
    /// <summary>
    /// The achievements popup (a tab a group, the progress tab hidden) with its row prefabs, and
    /// the roster popup with its slot prefab.
    /// </summary>
    static List<GameObject> AchievementPrefabs()
    {
        GameObject achievement = Resources.Load<GameObject>("PopupAchievement");
        PopupAchievement popupAchievement = TabbedPopup<PopupAchievement>(achievement, "Challenge", "Progress");
        ((GameObject)GetField(popupAchievement, "progressGameObject_")).SetActive(false);
        SetField(popupAchievement, "challengeItem_", AchievementChallengeItemPrefab());
        SetField(popupAchievement, "progressItem_", AchievementProgressItemPrefab());

        GameObject characterInfo = Resources.Load<GameObject>("PopupCharacterInfo");
        PopupCharacterInfo popupCharacterInfo = characterInfo.AddComponent<PopupCharacterInfo>();
        GameObject item = Resources.Load<GameObject>("CharacterInfoItem");
        // The component goes onto the loaded prefab before the prefab is stored in the roster
        // popup's field.
        item.AddComponent<CharacterInfoItem>();
        SetField(popupCharacterInfo, "characterInfoItem_", item);

        return new List<GameObject> { achievement, characterInfo };
    }

    /// <summary>
    /// Each panel holds its texts; all start hidden, as do the three stars.
    /// </summary>
    static GameObject AchievementChallengeItemPrefab()
    {
        GameObject prefab = Resources.Load<GameObject>("AchievementChallengeItem");
        AchievementChallengeItem item = prefab.AddComponent<AchievementChallengeItem>();
        // Star1 to Star3 are hidden by disabling only the Image component, so their objects stay
        // active, unlike the panels, which HidePanels deactivates.
        Image[] stars = new Image[3];
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i] = Add<Image>("Star" + (i + 1), prefab.transform);
            stars[i].enabled = false;
        }
        SetField(item, "star", stars);
        Under(item, "reward_", "rewardText_", "rewardCount_");
        Under(item, "progress_", "progressText_", "progressBar");
        Under(item, "receive_", "buttonText_");
        Under(item, "complete_", "completeText_");
        HidePanels(item, "reward_", "progress_", "receive_", "complete_");
        return prefab;
    }

    /// <summary>
    /// Built like the challenge item but without stars or a progress panel, so only three panels
    /// are hidden.
    /// </summary>
    static GameObject AchievementProgressItemPrefab()
    {
        GameObject prefab = Resources.Load<GameObject>("AchievementProgressItem");
        AchievementProgressItem item = prefab.AddComponent<AchievementProgressItem>();
        Under(item, "reward_", "rewardText_", "rewardCount_");
        Under(item, "receive_", "buttonText_");
        Under(item, "complete_", "completeText_");
        HidePanels(item, "reward_", "receive_", "complete_");
        return prefab;
    }

    /// <summary>
    /// Each named field must hold a GameObject: any other value makes the cast throw
    /// InvalidCastException, and a null field throws on SetActive.
    /// </summary>
    static void HidePanels(object target, params string[] fieldNames)
    {
        foreach (string fieldName in fieldNames)
            ((GameObject)GetField(target, fieldName)).SetActive(false);
    }
}
