using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The stage definitions (Resources/StageInfoList): one child "StageInfo0001", "StageInfo0002",
/// ... with a StageInitialInfo per stage. Kept across scene loads from LevelDesign on.
/// The file holds the hero and monster kinds ("heroes", "monsters": HeroInfo / MonsterInfo values)
/// and the stages ("stages": a StageInfoBundle each, plus the keywords of the skins its entries
/// use: "heroSkins" in the order warrior, wizard, druid, archer, thief, "monsterSkins" in the
/// order monster1 .. monster6; an empty keyword leaves the entry without a skin).
/// </summary>
public class StageInfoList : MonoBehaviour
{
    public static StageInfoList SP;

    [System.Serializable]
    class StageDefinitions
    {
        public HeroInfo[] heroes;
        public MonsterInfo[] monsters;
        public StageDefinition[] stages;
    }

    [System.Serializable]
    class StageDefinition
    {
        public StageInfoBundle bundle;
        public string[] heroSkins;
        public string[] monsterSkins;
    }

    // Every unit has a solid body (the battle's triggers need one on each side) of this size.
    static readonly Vector3 UNIT_COLLIDER_SIZE = new Vector3(6f, 12f, 12f);
    static readonly Vector3 UNIT_COLLIDER_CENTER = new Vector3(0f, 6f, 0f);

    private readonly List<StageInitialInfo> stageInfos_ = new List<StageInitialInfo>();
    private readonly Dictionary<string, HeroSkin> heroSkins_ = new Dictionary<string, HeroSkin>();
    private readonly Dictionary<string, MonsterSkin> monsterSkins_ = new Dictionary<string, MonsterSkin>();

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
    }

    static T FindSkin<T>(Dictionary<string, T> skins, string[] keywords, int index) where T : Component
    {
        if (keywords.Length <= index || string.IsNullOrEmpty(keywords[index]))
            return null;

        T skin;
        if (!skins.TryGetValue(keywords[index], out skin))
            Debug.LogError("StageInfoList: no skin \"" + keywords[index] + "\".");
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
