/*
 * Holds the per-stage setup edited in the Unity Inspector and turns it into runtime data. Hero,
 * monster and tile structs each pair public skin references with private info objects. Their copy
 * constructors drop the skins and build new info objects from the source's skins, so a copy
 * carries only the info side. StageInfoBundle groups five heroes, six monsters and three tiles
 * with star thresholds, merges its hero entries with saved hero data and computes a maximum score.
 * StageInitialInfo, a scene component, copies the bundle's entries into lists on Awake and calls
 * InitializeEffectList on their skins, then refreshes the bundle's maximum score on Start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//------------------------------------------------------------------------
[System.Serializable]
public struct StageHeroInfo
{
    /// <summary>
    /// Whether the hero can be used in this stage. When saved data exists, MergeHeroData replaces
    /// it with the saved value. When no saved data exists, a new record is created only if this is
    /// true.
    /// </summary>
    public bool         usable;
    public int          level;                      // 영웅 레벨
    public int          lineNumber;                 // 타일 라인 번호.

    /// <summary>
    /// Skins are the Inspector-assigned sources. Initialize calls InitializeEffectList on the
    /// weapon, armor and skill skins, and the copy constructor sets all four skins to null.
    /// </summary>
    public HeroSkin     heroSkin;                   // 영웅 스킨.
    public EquipmentSkin     weaponSkin;             // 무기 스킨
    public EquipmentSkin     armorSkin;              // 갑옷 스킨.
    public SkillSkin    skillSkin;                  // 스킬 스킨.


    /// <summary>
    /// These private infos are assigned only by the copy constructor and by MergeHeroData, and are
    /// read through the getter properties below.
    /// </summary>
    private HeroInfo    heroInfo;                   // 영웅 정보
    private EquipmentInfo    weaponInfo;                 // 무기 정보
    private EquipmentInfo    armorInfo;                  // 갑옷 정보.
    private SkillInfo   skillInfo;                  // 스킬 정보.


    /// <summary>
    /// The copy keeps usable, level and lineNumber but none of the skins. Each info object is
    /// created with new from the matching skin's info on origin, and stays null when origin has no
    /// such skin. A copy therefore exposes its data through the getters, and Initialize on a copy
    /// does nothing because its skins are null.
    /// </summary>
    public StageHeroInfo(StageHeroInfo origin)
    {
        usable              = origin.usable;
        level               = origin.level;
        lineNumber          = origin.lineNumber;

        heroSkin            = null;
        weaponSkin          = null;
        armorSkin           = null;
        skillSkin           = null;

        heroInfo            = null;
        weaponInfo          = null;
        armorInfo           = null;
        skillInfo           = null;

        if ( origin.heroSkin )      heroInfo    = new HeroInfo (origin.heroSkin.heroInfo);
        if ( origin.weaponSkin )    weaponInfo  = new EquipmentInfo (origin.weaponSkin.equipmentInfo);
        if ( origin.armorSkin )     armorInfo   = new EquipmentInfo (origin.armorSkin.equipmentInfo);
        if ( origin.skillSkin  )    skillInfo   = new SkillInfo (origin.skillSkin.skillInfo);
    }

    //---------------------------------------------------------
    // private에 선언된 정보들을 얻어옵니다.
    //---------------------------------------------------------
    public HeroInfo     cHeroInfo           { get { return heroInfo; } }
    public EquipmentInfo     cWeaponInfo         { get { return weaponInfo; } }
    public EquipmentInfo     cAromorInfo         { get { return armorInfo; } }
    public SkillInfo    cSkillInfo          { get { return skillInfo; } }

    //---------------------------------------------------------
    //                      시작.
    //---------------------------------------------------------
    public void Initialize()
    {
        // Only assigned skins are touched, and the hero skin gets no effect list call here.
        if ( weaponSkin != null )   weaponSkin.InitializeEffectList();
        if ( armorSkin  != null )   armorSkin.InitializeEffectList();
        if ( skillSkin  != null )   skillSkin.InitializeEffectList();
    }

    //---------------------------------------------------------
    //                      병합.
    //---------------------------------------------------------
    public void MergeHeroData()
    {
        // heroInfo is set only by the copy constructor, so this needs an instance built that way
        // from an origin with a hero skin; otherwise heroInfo is null and reading classType
        // throws. The class type is the key for both the DataBank lookup and the creation below.
        HeroData heroData = DataBank.GetHeroData(heroInfo.classType);

        //---------------------------------------------------------
        // 저장된 Hero 데이터가 없을 경우, 데이터의 사용가능이 true
        // 일 경우에만 가져올데이터가 없으니까 셋팅해준다.
        //---------------------------------------------------------
        if ( null == heroData )
        {
            // With no saved record, an unusable hero leaves DataBank unchanged and keeps its own
            // fields.
            if ( usable )
            {
                // The new record takes the stage's level and the keywords of whichever weapon,
                // armor and skill infos exist. A missing info leaves that slot unset here.
                heroData = DataBank.MakeHeroData(heroInfo.classType);
                heroData.cUsable    = true;
                heroData.cLevelW    = level;

                if ( null != weaponInfo )
                    heroData.cWeapon    = weaponInfo.keyword;

                if ( null != armorInfo )
                    heroData.cArmor     = armorInfo.keyword;

                if ( null != skillInfo )
                    heroData.cSkill     = skillInfo.keyword;
            }
        }
        //---------------------------------------------------------
        // 저장된 Hero 데이터가 있을 경우,
        //---------------------------------------------------------
        else
        {
            // A saved record takes precedence over the Inspector values: usability, level and
            // equipment all come from it. The level is read through cLevelR, while new records are
            // written through cLevelW.
            usable  = heroData.cUsable;
            level   = heroData.cLevelR;

            // Skins are resolved from the saved keywords through SkinManager, so afterwards the
            // struct holds skins again even if the copy constructor built it.
            weaponSkin  = SkinManager.SP.GetWeaponSkin  (heroData.cWeapon);
            armorSkin   = SkinManager.SP.GetArmorSkin   (heroData.cArmor);
            skillSkin   = SkinManager.SP.GetSkillSkin   (heroData.cSkill);

            // When a weapon or armor lookup returns null, the previous info object is kept. Skill
            // info is instead reset to null below, so a hero with no saved skill ends up with no
            // skill info.
            if ( weaponSkin != null )   weaponInfo = new EquipmentInfo (weaponSkin.equipmentInfo);
            if ( armorSkin  != null )   armorInfo  = new EquipmentInfo (armorSkin.equipmentInfo);

            if ( skillSkin  != null )
                skillInfo = new SkillInfo (skillSkin.skillInfo);
            else
                skillInfo = null;
        }
    }
}

//------------------------------------------------------------------------
[System.Serializable]
public struct StageMonsterInfo
{
    public bool         usable;                     // 몬스터 잠금상태.
    public int          level;                      // 몬스터 레벨
    public int          count;                      // 몬스터 등장 수.
    public int          adjustRate;                 // 몬스터 조정 비율
    public int          minCount;                   // 몬스터 최소 수.
    /// <summary>
    /// maxCount is the figure CalculateMaxScore multiplies by the per-monster score.
    /// </summary>
    public int          maxCount;                   // 몬스터 최대 수.
    public SkillSkin    skillSkin;                  // 스킬 스킨.


    /// <summary>
    /// CalculateMaxScore reads monsterSkin first to get the class type. The new* flags survive the
    /// copy constructor, while every skin is cleared by it.
    /// </summary>
    public MonsterSkin  monsterSkin;                // 몬스터 스킨.
    public bool         newMonster;                 // 몬스터 최초 등록 여부.
    public EquipmentSkin     weaponSkin;                 // 무기 스킨
    public bool         newWeapon;                  // 무기 최초 등록 여부
    public EquipmentSkin     armorSkin;                  // 갑옷 스킨.
    public bool         newArmor;                   // 갑옷 최초 등록 여부.
    public bool         newSkill;                   // 스킬 최초 등록여부.
    public PosionSkin   posionSkin;                 // 포션 스킨
    public bool         newPosion;                  // 포션 최초 등록 여부.


    /// <summary>
    /// These private infos are filled only by the copy constructor. cMonsterInfo is the fallback
    /// CalculateMaxScore uses when monsterSkin is null.
    /// </summary>
    private MonsterInfo monsterInfo;                // 몬스터 정보
    private EquipmentInfo    weaponInfo;                 // 무기 정보
    private EquipmentInfo    armorInfo;                  // 갑옷 정보.
    private SkillInfo   skillInfo;                  // 스킬 정보.
    private PosionInfo  posionInfo;                 // 포션 정보.


    /// <summary>
    /// Copies the numeric settings and new* flags, and clears all five skins. It then rebuilds the
    /// monster, weapon, armor, skill and posion infos from the source's skins wherever they are
    /// set.
    /// </summary>
    public StageMonsterInfo (StageMonsterInfo info)
    {
        //---------------------------------------------------------
        usable      = info.usable;
        level       = info.level;
        count       = info.count;
        adjustRate  = info.adjustRate;
        minCount    = info.minCount;
        maxCount    = info.maxCount;
        //---------------------------------------------------------
        monsterSkin = null;
        weaponSkin  = null;
        armorSkin   = null;
        skillSkin   = null;
        posionSkin  = null;
        //---------------------------------------------------------
        newMonster  = info.newMonster;
        newWeapon   = info.newWeapon;
        newArmor    = info.newArmor;
        newSkill    = info.newSkill;
        newPosion   = info.newPosion;
        //---------------------------------------------------------
        monsterInfo = null;
        weaponInfo  = null;
        armorInfo   = null;
        skillInfo   = null;
        posionInfo  = null;
        //---------------------------------------------------------
        if ( info.monsterSkin)
            monsterInfo = new MonsterInfo (info.monsterSkin.monsterInfo);

        if ( info.weaponSkin)
            weaponInfo = new EquipmentInfo (info.weaponSkin.equipmentInfo);

        if ( info.armorSkin)
            armorInfo  = new EquipmentInfo (info.armorSkin.equipmentInfo);

        if ( info.skillSkin )
            skillInfo  = new SkillInfo (info.skillSkin.skillInfo);

        if ( info.posionSkin )
            posionInfo = new PosionInfo (info.posionSkin.posionInfo);

    }

    //---------------------------------------------------------
    // private에 선언된 정보들을 얻어옵니다.
    //---------------------------------------------------------
    public MonsterInfo  cMonsterInfo        { get { return monsterInfo; } }
    public EquipmentInfo     cWeaponInfo         { get { return weaponInfo; } }
    public EquipmentInfo     cAromorInfo         { get { return armorInfo; } }
    public SkillInfo    cSkillInfo          { get { return skillInfo; } }
    public PosionInfo   cPosionInfo         { get { return posionInfo; } }

    //---------------------------------------------------------
    //                      시작.
    //---------------------------------------------------------
    public void Initialize()
    {
        // monsterSkin gets no InitializeEffectList call; each of the other four gets one when
        // assigned.
        if ( weaponSkin != null )    weaponSkin.InitializeEffectList();
        if ( armorSkin  != null )    armorSkin.InitializeEffectList();
        if ( skillSkin  != null )    skillSkin.InitializeEffectList();
        if ( posionSkin != null )    posionSkin.InitializeEffectList();
    }
}

//------------------------------------------------------------------------
[System.Serializable]
public struct StageTileInfo
{
    public bool         usable;
    public int          minCount;
    public int          maxCount;

    public TileSkin     tileSkin;
    private TileInfo    tileInfo;

    /// <summary>
    /// Follows the same pattern as the other copies: the counts are kept, tileSkin is dropped, and
    /// tileInfo is created from it when the source has one.
    /// </summary>
    public StageTileInfo (StageTileInfo info)
    {
        usable      = info.usable;
        minCount    = info.minCount;
        maxCount    = info.maxCount;

        tileSkin    = null;
        tileInfo    = null;

        if ( info.tileSkin)
            tileInfo = new TileInfo(info.tileSkin.tileInfo);
    }
    public TileInfo cTileInfo{ get { return tileInfo; } }

    //------------------------------------------------------------------------
    //                      시작.
    //------------------------------------------------------------------------
    public void Initailize ()
    {
        // StageInitialInfo.InitList calls this on each tile entry.
        if ( tileSkin != null )    tileSkin.InitializeEffectList();
    }
}

//------------------------------------------------------------------------
[System.Serializable]
public struct StageInfoBundle
{
    /// <summary>
    /// Range only limits the Inspector slider to 1..300; values set from code are not clamped by
    /// it.
    /// </summary>
    [Range(1, 300)]
    public int          stageNumber;

    [Range(1, 300)]
    public int          countTime;

    public Sprite       bgSprite;


    /// <summary>
    /// Hero entries live in fixed fields. GetStageHeroInfoList and InitList both list them as
    /// warrior, wizard, druid, archer, thief.
    /// </summary>
    public StageHeroInfo      warriorInfo;
    public StageHeroInfo      wizardInfo;
    public StageHeroInfo      druidInfo;
    public StageHeroInfo      archerInfo;
    public StageHeroInfo      thiefInfo;

    /// <summary>
    /// There are exactly six monster slots, and CalculateMaxScore loops a fixed six times over the
    /// list built from them.
    /// </summary>
    public StageMonsterInfo   monster1Info;
    public StageMonsterInfo   monster2Info;
    public StageMonsterInfo   monster3Info;
    public StageMonsterInfo   monster4Info;
    public StageMonsterInfo   monster5Info;
    public StageMonsterInfo   monster6Info;

    public StageTileInfo      tile1Info;
    public StageTileInfo      tile2Info;
    public StageTileInfo      tile3Info;

    /// <summary>
    /// The copy constructor and StageInitialInfo.Start recompute starMaxValue rather than copying
    /// it. star1Value to star3Value are the score thresholds used by GetStarCount.
    /// </summary>
    public int          starMaxValue;
    public int          star1Value;
    public int          star2Value;
    public int          star3Value;

    /// <summary>
    /// Copies every entry through its own copy constructor, so the new bundle's hero, monster and
    /// tile entries have info objects but no skins.
    /// </summary>
    public StageInfoBundle(StageInfoBundle origin)
    {
        stageNumber     = origin.stageNumber;
        countTime       = origin.countTime;
        bgSprite        = origin.bgSprite;

        warriorInfo = new StageHeroInfo(origin.warriorInfo);
        thiefInfo   = new StageHeroInfo(origin.thiefInfo);
        wizardInfo  = new StageHeroInfo(origin.wizardInfo);
        druidInfo   = new StageHeroInfo(origin.druidInfo);
        archerInfo  = new StageHeroInfo(origin.archerInfo);


        monster1Info = new StageMonsterInfo(origin.monster1Info);
        monster2Info = new StageMonsterInfo(origin.monster2Info);
        monster3Info = new StageMonsterInfo(origin.monster3Info);
        monster4Info = new StageMonsterInfo(origin.monster4Info);
        monster5Info = new StageMonsterInfo(origin.monster5Info);
        monster6Info = new StageMonsterInfo(origin.monster6Info);

        tile1Info = new StageTileInfo(origin.tile1Info);
        tile2Info = new StageTileInfo(origin.tile2Info);
        tile3Info = new StageTileInfo(origin.tile3Info);

        // Computed from origin's entries instead of copied from origin.starMaxValue, so a stale
        // stored maximum is not carried over.
        starMaxValue = origin.CalculateMaxScore();
        star1Value   = origin.star1Value;
        star2Value   = origin.star2Value;
        star3Value   = origin.star3Value;
    }

    //------------------------------------------------------------------------
    //                      병합
    //------------------------------------------------------------------------
    public void MergeHeroDatas()
    {
        // Each call runs on the field itself, so the merged usable, level and skins are written
        // into whichever bundle value this method is called on. Saving happens once, after all
        // five merges.
        warriorInfo.MergeHeroData();
        wizardInfo.MergeHeroData();
        druidInfo.MergeHeroData();
        archerInfo.MergeHeroData();
        thiefInfo.MergeHeroData();

        DataBank.SaveHeroDatas();
    }

    //------------------------------------------------------------------------
    //                      StageHeroInfo List
    //------------------------------------------------------------------------
    public List<StageHeroInfo> GetStageHeroInfoList()
    {
        // Returns a new list of copies of the five structs, so changing an element does not change
        // this bundle's fields.
        List<StageHeroInfo> list = new List<StageHeroInfo>();
        list.Add (warriorInfo);
        list.Add (wizardInfo);
        list.Add (druidInfo);
        list.Add (archerInfo);
        list.Add (thiefInfo);

        return list;
    }

    //------------------------------------------------------------------------
    //                      StageMonsterInfo List
    //------------------------------------------------------------------------
    public List<StageMonsterInfo> GetStageMonsterInfoList ()
    {
        // The order monster1 to monster6 matches the index i in CalculateMaxScore.
        List<StageMonsterInfo> list = new List<StageMonsterInfo>();

        list.Add (monster1Info);
        list.Add (monster2Info);
        list.Add (monster3Info);
        list.Add (monster4Info);
        list.Add (monster5Info);
        list.Add (monster6Info);

        return list;
    }

    //------------------------------------------------------------------------
    //                      영웅 사용가능 여부 확인
    //------------------------------------------------------------------------
    public bool GetHeroUsable (Hero.ClassType classType)
    {
        if ( Hero.ClassType.Warrior == classType)
            return warriorInfo.usable;

        else if ( Hero.ClassType.Wizard == classType)
            return wizardInfo.usable;

        else if ( Hero.ClassType.Druid == classType)
            return druidInfo.usable;

        else if ( Hero.ClassType.Archer == classType)
            return archerInfo.usable;

        else if ( Hero.ClassType.Thief == classType)
            return thiefInfo.usable;

        // Any class type outside the five listed returns false.
        return false;
    }

    //------------------------------------------------------------------------
    //                      임의의 MaxScore 계산
    //------------------------------------------------------------------------
    public int CalculateMaxScore()
    {
        int scoreHero        = 0;
        // Every stage gets a fixed 50000 on top of hero and monster points.
        int scoreLineMonster = 50000;
        int scoreOtherMonter = 0;

        //---------------------------------------------------------
        // 몬스터 잡기 점수.
        //---------------------------------------------------------
        List<StageMonsterInfo> stageMonsterInfoList = GetStageMonsterInfoList();
        // Only usable monsters add to the score.
        for ( int i = 0; i < 6; ++i )
        {
            StageMonsterInfo stageMonsterInfo = stageMonsterInfoList[i];
            if ( stageMonsterInfo.usable )
            {
                // The class type comes from the skin when present and otherwise from the info
                // built by a copy constructor, so both Inspector bundles and copies can be scored.
                // With neither, the monster counts as Nomal.
                Monster.ClassType classType = Monster.ClassType.Nomal;

                if ( null != stageMonsterInfo.monsterSkin )
                    classType = stageMonsterInfo.monsterSkin.monsterInfo.classType;

                else if ( null != stageMonsterInfo.cMonsterInfo )
                    classType = stageMonsterInfo.cMonsterInfo.classType;


                // A Boss is worth 5000 per maxCount and any other type 500. For example, a usable
                // Boss slot with maxCount 1 plus a normal slot with maxCount 10 adds 5000 + 5000.
                if ( Monster.ClassType.Boss == classType)
                    scoreOtherMonter += stageMonsterInfo.maxCount * 5000;

                else
                    scoreOtherMonter += stageMonsterInfo.maxCount * 500;
            }
        }

        //---------------------------------------------------------
        // 영웅 보유 상태 확인.
        //---------------------------------------------------------
        if ( warriorInfo.usable )   scoreHero += 10000;
        if ( thiefInfo.usable )     scoreHero += 10000;
        if ( wizardInfo.usable )    scoreHero += 10000;
        if ( druidInfo.usable )     scoreHero += 10000;
        if ( archerInfo.usable )    scoreHero += 10000;

        // Each usable hero adds 10000. Example: three usable heroes give 30000, and with the base
        // 50000 and the 10000 monster points above the maximum is 90000.
        return scoreHero + scoreLineMonster + scoreOtherMonter;
    }

    public int GetStarCount(double score)
    {
        int starCount = 0;

        // Outside ModeKey.Normal every score gets 0 stars.
        if ( Singleton<ModeManager>.instance.CurrentMode == ModeKey.Normal )
        {
            // Thresholds are checked in nested order, each only after the lower one passed. With
            // thresholds 30000/60000/90000 a score of 70000 gives 2, and any score below
            // star1Value gives 0 whatever the other thresholds are.
            if (star1Value <= score)
            {
                starCount = 1;

                if (star2Value <= score)
                {
                    starCount = 2;

                    if (star3Value <= score)
                    {
                        starCount = 3;
                    }
                }
            }
        }

        return starCount;
    }
}

//------------------------------------------------------------------------
public class StageInitialInfo : MonoBehaviour
{
    /// <summary>
    /// The bundle is edited in the Inspector, and Start overwrites its starMaxValue.
    /// </summary>
    public StageInfoBundle  stageInfoBundle;

    /// <summary>
    /// InitList fills these lists in Awake with copies of the bundle's entries, so edits to list
    /// elements do not reach stageInfoBundle.
    /// </summary>
    public List<StageHeroInfo>  heroInfoList    { get; set; }
    public List<StageMonsterInfo>  monsterInfoList { get; set; }
    public List<StageTileInfo>  tileInfoList    { get; set; }

    /// <summary>
    /// Awake runs before Start methods in the scene, so the lists exist by the time those run.
    /// </summary>
    void Awake()
    {
        InitList();
    }

    /// <summary>
    /// Recomputes the maximum from the Inspector entries, which still have their skins.
    /// </summary>
    private void Start()
    {
        stageInfoBundle.starMaxValue = stageInfoBundle.CalculateMaxScore();
    }

    //------------------------------------------------------------------------
    void InitList()
    {
        //---------------------------------------------------------
        //                      영웅 ...
        //---------------------------------------------------------
        if ( null == heroInfoList ) heroInfoList = new List<StageHeroInfo> ();
        // The lists are reused and cleared, so a repeated InitList rebuilds them without
        // duplicates.
        heroInfoList.Clear ();

        heroInfoList.Add (stageInfoBundle.warriorInfo);
        heroInfoList.Add (stageInfoBundle.wizardInfo);
        heroInfoList.Add (stageInfoBundle.druidInfo);
        heroInfoList.Add (stageInfoBundle.archerInfo);
        heroInfoList.Add (stageInfoBundle.thiefInfo);

        // item is a copy of the list element. That is enough here because Initialize only calls
        // into the shared skin objects and changes no struct field.
        foreach ( StageHeroInfo item in heroInfoList )
        {
            item.Initialize ();
        }

        //---------------------------------------------------------
        //                      몬스터
        //---------------------------------------------------------
        if ( null == monsterInfoList ) monsterInfoList = new List<StageMonsterInfo> ();
        monsterInfoList.Clear ();

        monsterInfoList.Add (stageInfoBundle.monster1Info);
        monsterInfoList.Add (stageInfoBundle.monster2Info);
        monsterInfoList.Add (stageInfoBundle.monster3Info);
        monsterInfoList.Add (stageInfoBundle.monster4Info);
        monsterInfoList.Add (stageInfoBundle.monster5Info);
        monsterInfoList.Add (stageInfoBundle.monster6Info);

        foreach ( StageMonsterInfo item in monsterInfoList )
        {
            item.Initialize();
        }

        //---------------------------------------------------------
        //                      타일.
        //---------------------------------------------------------
        if ( null == tileInfoList ) tileInfoList = new List<StageTileInfo>();
        tileInfoList.Clear();

        tileInfoList.Add (stageInfoBundle.tile1Info);
        tileInfoList.Add (stageInfoBundle.tile2Info);
        tileInfoList.Add (stageInfoBundle.tile3Info);

        // Tile skins get their effect lists initialized the same way, through Initailize.
        foreach ( StageTileInfo item in tileInfoList )
        {
            item.Initailize();
        }
    }
}
