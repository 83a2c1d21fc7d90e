using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The stage definitions (Resources/StageInfoList): one child "StageInfo0001", "StageInfo0002",
/// ... with a StageInitialInfo per stage. Kept across scene loads from LevelDesign on.
/// The file holds the hero and monster kinds ("heroes", "monsters": HeroInfo / MonsterInfo values),
/// the items ("weapons", "armors", "skills", "posions": the item's info values and its "effects")
/// and the stages ("stages": a StageInfoBundle each, plus the keywords of the skins its entries
/// use: "heroSkins" in the order warrior, wizard, druid, archer, thief, "monsterSkins" in the
/// order monster1 .. monster6; "heroItems" and "monsterItems" in the same orders, each naming the
/// entry's "weapon", "armor", "skill" and (monsters) "posion"; an empty keyword leaves the entry
/// without a skin). The weapon, armor and skill skins are also SkinManager's lists, which lives on
/// the same object.
/// </summary>
public class StageInfoList : MonoBehaviour
{
    public static StageInfoList SP;

    [System.Serializable]
    class StageDefinitions
    {
        public HeroInfo[] heroes;
        public MonsterInfo[] monsters;
        public EquipmentDefinition[] weapons;
        public EquipmentDefinition[] armors;
        public SkillDefinition[] skills;
        public PosionDefinition[] posions;
        public StageDefinition[] stages;
    }

    // An item's info with its effects, which become the skin's effect components.
    [System.Serializable]
    class EquipmentDefinition : EquipmentInfo
    {
        public EquipEffect[] effects;
    }

    [System.Serializable]
    class SkillDefinition : SkillInfo
    {
        public SkillEffect[] effects;
    }

    [System.Serializable]
    class PosionDefinition : PosionInfo
    {
        public PosionEffect[] effects;
    }

    [System.Serializable]
    class ItemKeywords
    {
        public string weapon;
        public string armor;
        public string skill;
        public string posion;
    }

    [System.Serializable]
    class StageDefinition
    {
        public StageInfoBundle bundle;
        public string[] heroSkins;
        public string[] monsterSkins;
        public ItemKeywords[] heroItems;
        public ItemKeywords[] monsterItems;
    }

    // Every unit has a solid body (the battle's triggers need one on each side) of this size.
    static readonly Vector3 UNIT_COLLIDER_SIZE = new Vector3(6f, 12f, 12f);
    static readonly Vector3 UNIT_COLLIDER_CENTER = new Vector3(0f, 6f, 0f);

    private readonly List<StageInitialInfo> stageInfos_ = new List<StageInitialInfo>();
    private readonly Dictionary<string, HeroSkin> heroSkins_ = new Dictionary<string, HeroSkin>();
    private readonly Dictionary<string, MonsterSkin> monsterSkins_ = new Dictionary<string, MonsterSkin>();
    private readonly Dictionary<string, EquipmentSkin> weaponSkins_ = new Dictionary<string, EquipmentSkin>();
    private readonly Dictionary<string, EquipmentSkin> armorSkins_ = new Dictionary<string, EquipmentSkin>();
    private readonly Dictionary<string, SkillSkin> skillSkins_ = new Dictionary<string, SkillSkin>();
    private readonly Dictionary<string, PosionSkin> posionSkins_ = new Dictionary<string, PosionSkin>();

    void Awake()
    {
        SP = this;
        DontDestroyOnLoad(gameObject);

        TextAsset asset = Resources.Load<TextAsset>("StageInfoList");
        StageDefinitions definitions = JsonManager.JsonDeserialize<StageDefinitions>(asset.text);

        foreach (HeroInfo heroInfo in definitions.heroes)
        {
            HeroSkin skin = Resources.Load<GameObject>("HeroSkin_" + heroInfo.keyword).AddComponent<HeroSkin>();
            heroInfo.prefab = MakeUnitPrefab(heroInfo.keyword);
            heroInfo.profileSprite = new Sprite { name = heroInfo.keyword };
            skin.heroInfo = heroInfo;
            heroSkins_.Add(heroInfo.keyword, skin);
        }

        foreach (MonsterInfo monsterInfo in definitions.monsters)
        {
            MonsterSkin skin = Resources.Load<GameObject>("MonsterSkin_" + monsterInfo.keyword).AddComponent<MonsterSkin>();
            monsterInfo.prefab = MakeUnitPrefab(monsterInfo.keyword);
            monsterInfo.profileSprite = new Sprite { name = monsterInfo.keyword };
            skin.monsterInfo = monsterInfo;
            monsterSkins_.Add(monsterInfo.keyword, skin);
        }

        foreach (EquipmentDefinition weapon in definitions.weapons)
            weaponSkins_.Add(weapon.keyword, MakeEquipmentSkin("WeaponSkin_", weapon));
        foreach (EquipmentDefinition armor in definitions.armors)
            armorSkins_.Add(armor.keyword, MakeEquipmentSkin("ArmorSkin_", armor));

        foreach (SkillDefinition skillInfo in definitions.skills)
        {
            SkillSkin skin = MakeItemSkin<SkillSkin, SkillEffectSkin, SkillEffect>("SkillSkin_", skillInfo, skillInfo.effects, (effectSkin, effect) => effectSkin.skillEffect = effect);
            skin.skillInfo = skillInfo;
            skillSkins_.Add(skillInfo.keyword, skin);
        }

        foreach (PosionDefinition posionInfo in definitions.posions)
        {
            PosionSkin skin = MakeItemSkin<PosionSkin, PosionEffectSkin, PosionEffect>("PosionSkin_", posionInfo, posionInfo.effects, (effectSkin, effect) => effectSkin.posionEffect = effect);
            skin.posionInfo = posionInfo;
            posionSkins_.Add(posionInfo.keyword, skin);
        }

        // Saved hero data names its equipment and skill by keyword.
        SkinManager skinManager = gameObject.AddComponent<SkinManager>();
        skinManager.weaponSkinList.AddRange(weaponSkins_.Values);
        skinManager.armorSkinList.AddRange(armorSkins_.Values);
        skinManager.skillSkinList.AddRange(skillSkins_.Values);

        foreach (StageDefinition definition in definitions.stages)
        {
            StageInfoBundle bundle = definition.bundle;
            AttachSkins(ref bundle, definition);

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

    /// <summary>
    /// The unit's model: a prefab with a solid box collider and a rigidbody (the battle adds
    /// GameHero / GameMonster and the tag).
    /// </summary>
    static GameObject MakeUnitPrefab(string keyword)
    {
        GameObject prefab = Resources.Load<GameObject>(keyword);
        BoxCollider body = prefab.AddComponent<BoxCollider>();
        body.size = UNIT_COLLIDER_SIZE;
        body.center = UNIT_COLLIDER_CENTER;
        prefab.AddComponent<Rigidbody>();
        return prefab;
    }

    /// <summary>
    /// An item's skin object, with the item's picture and one effect component per effect.
    /// </summary>
    static T MakeItemSkin<T, TEffectSkin, TEffect>(string prefix, ItemInfo info, TEffect[] effects, System.Action<TEffectSkin, TEffect> setEffect)
        where T : Component where TEffectSkin : Component
    {
        info.profileSprite = new Sprite { name = info.keyword };
        GameObject skinObject = Resources.Load<GameObject>(prefix + info.keyword);
        foreach (TEffect effect in effects)
            setEffect(skinObject.AddComponent<TEffectSkin>(), effect);
        return skinObject.AddComponent<T>();
    }

    static EquipmentSkin MakeEquipmentSkin(string prefix, EquipmentDefinition info)
    {
        EquipmentSkin skin = MakeItemSkin<EquipmentSkin, EquipEffectSkin, EquipEffect>(prefix, info, info.effects, (effectSkin, effect) => effectSkin.equipEffect = effect);
        skin.equipmentInfo = info;
        return skin;
    }

    void AttachSkins(ref StageInfoBundle bundle, StageDefinition definition)
    {
        string[] heroes = definition.heroSkins ?? new string[0];
        string[] monsters = definition.monsterSkins ?? new string[0];

        bundle.warriorInfo.heroSkin = FindSkin(heroSkins_, heroes, 0);
        bundle.wizardInfo.heroSkin = FindSkin(heroSkins_, heroes, 1);
        bundle.druidInfo.heroSkin = FindSkin(heroSkins_, heroes, 2);
        bundle.archerInfo.heroSkin = FindSkin(heroSkins_, heroes, 3);
        bundle.thiefInfo.heroSkin = FindSkin(heroSkins_, heroes, 4);

        bundle.monster1Info.monsterSkin = FindSkin(monsterSkins_, monsters, 0);
        bundle.monster2Info.monsterSkin = FindSkin(monsterSkins_, monsters, 1);
        bundle.monster3Info.monsterSkin = FindSkin(monsterSkins_, monsters, 2);
        bundle.monster4Info.monsterSkin = FindSkin(monsterSkins_, monsters, 3);
        bundle.monster5Info.monsterSkin = FindSkin(monsterSkins_, monsters, 4);
        bundle.monster6Info.monsterSkin = FindSkin(monsterSkins_, monsters, 5);

        ItemKeywords[] heroItems = definition.heroItems ?? new ItemKeywords[0];
        ItemKeywords[] monsterItems = definition.monsterItems ?? new ItemKeywords[0];

        AttachItems(ref bundle.warriorInfo, heroItems, 0);
        AttachItems(ref bundle.wizardInfo, heroItems, 1);
        AttachItems(ref bundle.druidInfo, heroItems, 2);
        AttachItems(ref bundle.archerInfo, heroItems, 3);
        AttachItems(ref bundle.thiefInfo, heroItems, 4);

        AttachItems(ref bundle.monster1Info, monsterItems, 0);
        AttachItems(ref bundle.monster2Info, monsterItems, 1);
        AttachItems(ref bundle.monster3Info, monsterItems, 2);
        AttachItems(ref bundle.monster4Info, monsterItems, 3);
        AttachItems(ref bundle.monster5Info, monsterItems, 4);
        AttachItems(ref bundle.monster6Info, monsterItems, 5);
    }

    void AttachItems(ref StageHeroInfo entry, ItemKeywords[] items, int index)
    {
        if (index < items.Length && items[index] != null)
        {
            entry.weaponSkin = FindSkin(weaponSkins_, items[index].weapon);
            entry.armorSkin = FindSkin(armorSkins_, items[index].armor);
            entry.skillSkin = FindSkin(skillSkins_, items[index].skill);
        }
    }

    void AttachItems(ref StageMonsterInfo entry, ItemKeywords[] items, int index)
    {
        if (index < items.Length && items[index] != null)
        {
            entry.weaponSkin = FindSkin(weaponSkins_, items[index].weapon);
            entry.armorSkin = FindSkin(armorSkins_, items[index].armor);
            entry.skillSkin = FindSkin(skillSkins_, items[index].skill);
            entry.posionSkin = FindSkin(posionSkins_, items[index].posion);
        }
    }

    static T FindSkin<T>(Dictionary<string, T> skins, string[] keywords, int index) where T : Component
    {
        return keywords.Length <= index ? null : FindSkin(skins, keywords[index]);
    }

    static T FindSkin<T>(Dictionary<string, T> skins, string keyword) where T : Component
    {
        if (string.IsNullOrEmpty(keyword))
            return null;

        T skin;
        if (!skins.TryGetValue(keyword, out skin))
            Debug.LogError("StageInfoList: no skin \"" + keyword + "\".");
        return skin;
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
