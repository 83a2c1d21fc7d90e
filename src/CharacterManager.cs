using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Which heroes and monsters the player has met so far (the roster shows the others as unknown),
/// and the preparation of hero data for the stage the player is on. The record is kept in
/// PlayerPrefs: hero class indexes and monster keywords, comma separated.
/// </summary>
public static class CharacterManager
{
    static readonly string KEY_HERO_APPEARANCE = "HERO_APPEARANCE";
    static readonly string KEY_MONSTER_APPEARANCE = "MONSTER_APPEARANCE";

    /// <summary>
    /// Forgets every hero and monster met (data reset, or before progress is rebuilt from the
    /// server).
    /// </summary>
    public static void InitCharacterAppearance()
    {
        PlayerPrefs.SetString(KEY_HERO_APPEARANCE, string.Empty);
        PlayerPrefs.SetString(KEY_MONSTER_APPEARANCE, string.Empty);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Records the heroes usable in the stage and the monsters that appear in it; one met for the
    /// first time gets its new badge. Works on stage entries as authored (skins) and as copied
    /// (infos).
    /// </summary>
    public static void SetAppearanceForStage(StageInfoBundle bundle)
    {
        List<string> heroes = Load(KEY_HERO_APPEARANCE);
        List<string> monsters = Load(KEY_MONSTER_APPEARANCE);

        foreach (StageHeroInfo heroInfo in bundle.GetStageHeroInfoList())
        {
            HeroInfo info = heroInfo.cHeroInfo;
            if (info == null && heroInfo.heroSkin != null)
                info = heroInfo.heroSkin.heroInfo;
            if (!heroInfo.usable || info == null)
                continue;

            string id = ((int)info.classType).ToString();
            if (!heroes.Contains(id))
            {
                heroes.Add(id);
                Singleton<GameManager>.instance.SetNewHero((int)info.classType, GameManager.EnumHeroNewIconType.hero);
            }
        }

        foreach (StageMonsterInfo monsterInfo in bundle.GetStageMonsterInfoList())
        {
            MonsterInfo info = monsterInfo.cMonsterInfo;
            if (info == null && monsterInfo.monsterSkin != null)
                info = monsterInfo.monsterSkin.monsterInfo;
            if (!monsterInfo.usable || info == null || string.IsNullOrEmpty(info.keyword))
                continue;

            if (!monsters.Contains(info.keyword))
            {
                monsters.Add(info.keyword);
                Singleton<GameManager>.instance.SetNewMonster(GetMonsterIndex(info.keyword));
            }
        }

        Save(KEY_HERO_APPEARANCE, heroes);
        Save(KEY_MONSTER_APPEARANCE, monsters);
    }

    public static bool IsHeroAppeared(Hero.ClassType classType)
    {
        return Load(KEY_HERO_APPEARANCE).Contains(((int)classType).ToString());
    }

    public static bool IsMonsterAppeared(string keyword)
    {
        return Load(KEY_MONSTER_APPEARANCE).Contains(keyword);
    }

    /// <summary>
    /// A monster kind's index for its new badge: its place in EnumClass.MonsterList.
    /// </summary>
    public static int GetMonsterIndex(string keyword)
    {
        return (int)System.Enum.Parse(typeof(EnumClass.MonsterList), keyword);
    }

    /// <summary>
    /// Makes sure every hero usable on the stage the player is on (the highest one reached, or the
    /// last stage when all are cleared) has saved hero data, seeded from that stage, and records
    /// the stage's heroes and monsters as met. Needs StageInfoList (and SkinManager for heroes that
    /// already have data); does nothing without it.
    /// </summary>
    public static void PrepareCharacterForLastStage()
    {
        if (StageInfoList.SP == null || DataBank.stageDatas.Count == 0)
            return;

        int stageIndex = DataBank.GetPlayHighestStage();
        if (stageIndex < 0)
            stageIndex = DataBank.stageDatas.Count - 1;

        StageInitialInfo stageInfo = StageInfoList.SP.GetStageInfo(stageIndex + 1);
        if (stageInfo == null)
            return;

        StageInfoBundle bundle = new StageInfoBundle(stageInfo.stageInfoBundle);
        MergeHeroDatas(ref bundle);
        SetAppearanceForStage(bundle);
    }

    /// <summary>
    /// StageInfoBundle.MergeHeroDatas for a copied bundle whose hero entries may lack an info (a
    /// slot without a hero skin): those entries are skipped. Heroes with saved data take level and
    /// equipment from it (found through SkinManager; without SkinManager such heroes keep the
    /// stage's); usable heroes without data get new data from the stage. The hero data file is
    /// saved.
    /// </summary>
    public static void MergeHeroDatas(ref StageInfoBundle bundle)
    {
        Merge(ref bundle.warriorInfo);
        Merge(ref bundle.wizardInfo);
        Merge(ref bundle.druidInfo);
        Merge(ref bundle.archerInfo);
        Merge(ref bundle.thiefInfo);

        DataBank.SaveHeroDatas();
    }

    private static void Merge(ref StageHeroInfo heroInfo)
    {
        if (heroInfo.cHeroInfo == null)
            return;
        if (SkinManager.SP == null && DataBank.GetHeroData(heroInfo.cHeroInfo.classType) != null)
            return;

        heroInfo.MergeHeroData();
    }

    private static List<string> Load(string key)
    {
        List<string> list = new List<string>();
        string saved = PlayerPrefs.GetString(key, string.Empty);
        if (string.IsNullOrEmpty(saved))
            return list;

        foreach (string id in saved.Split(','))
        {
            if (id.Length > 0)
                list.Add(id);
        }
        return list;
    }

    private static void Save(string key, List<string> list)
    {
        PlayerPrefs.SetString(key, string.Join(",", list.ToArray()));
        PlayerPrefs.Save();
    }
}
